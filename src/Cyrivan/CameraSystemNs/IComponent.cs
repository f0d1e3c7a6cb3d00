/*
 * Camera system contracts: controllers, components, a blender and optional update hooks. They
 * build on ICameraExtendable, which provides a name, setup, teardown, a handler, argument
 * delivery, pause and gizmo drawing. Components run before and after each camera update, and the
 * blender receives the previous and current controllers.
 */
namespace Cyrivan.CameraSystemNs
{
    public interface ICameraBlender
    {
        bool IsBlending { get; }

        void StartBlend();

        void TeminateBlend();

        void BlendUpdate(CameraAgent cameraAgent, ICameraController lastController, ICameraController currentController);
    }

    public interface ICameraComponent:ICameraComponentInfo, ICameraExtendable
    {
        void OnComponentEnable();
        void OnComponentDisable();

        void OnPreCameraUpdate(CameraAgent cameraAgent);
        void OnPostCameraUpdate(CameraAgent cameraAgent);
    }

    public interface ICameraComponentInfo
    {
        string Tag { get; }
    }

    /// <summary>
    /// A controller is entered with arguments, updated with the agent and exited while active. It
    /// is also told, with arguments, when it is pushed onto or popped off a stack.
    /// </summary>
    public interface ICameraController:ICameraExtendable
    {
        void OnActiveEnter(object[] args);
        void OnActiveUpdate(CameraAgent agent);
        void OnActiveExit();

        void OnPushToStack(object[] args);
        void OnPopFromStack(object[] args);
    }

    public interface ICameraExtendable
    {
        string Name { get; }
        void Init();
        void Dispose();
        object GetHandler();
        void OnReceiveArguments(object[] args);

        void OnPause(bool isPause);
        void OnDrawGizmos();
    }

    public interface IMouseInputSource
    {
        float DeltaH { get; }
        float DeltaV { get; }
    }


    public interface ICameraAlternativeUpdate
    {
        void Update();
        void LateUpdate();
        void FixedUpdate();
    }
}
