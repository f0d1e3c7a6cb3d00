/*
 * Home network contracts: power and water consumers and providers, built on IConsumer and
 * IProvider, plus planting box sizes, four rotations and seed types.
 */
namespace Cyrivan.HomeNs
{
    public interface IPowerConsumer : IConsumer
    {
        void PowerActive(bool active);
        int GetLoadCount();
    }

    public interface IPowerProvider : IProvider
    {
        int GetLoadCount();
        void PowerLoadOver(bool overLoad);
        float GetSurplusTime();
    }

    public interface IWaterConsumer : IConsumer
    {
        SeedTypeEnum GetSeedType();
        float GetCurrentNeedNutrient();
        void AddNutrientByWaterGrid(float value);
    }

    /// <summary>
    /// Water providers and consumers both report a SeedTypeEnum. Nutrient moves between them as
    /// float amounts through the water grid.
    /// </summary>
    public interface IWaterProvider : IProvider
    {
        float GetSurplusNutrient();
        SeedTypeEnum GetSeedType();
        void ConsumeByWaterGrid(float value);
    }

    public enum PlantingBoxSize
    {
        size1x1,
        size2x2,
    }

    public enum Rotation
    {
        Up,
        Right,
        Down,
        Left,
        /// <summary>
        /// Max is four, the number of rotation steps from Up to Left.
        /// </summary>
        Max
    }

    public enum SeedTypeEnum
    {
        crop,
        mineral,
    }
}
