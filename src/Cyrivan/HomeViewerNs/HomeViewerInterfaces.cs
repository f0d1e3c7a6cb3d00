/*
 * Contracts for the farm building view. Mode info maps cells to world positions and keeps the
 * camera inside its area. A selector finds cells, shows or hides focus areas, and positions and
 * rotates a preview; PreviewItemType marks what is being previewed.
 */
using UnityEngine;
using Cyrivan.HomeNs;

namespace Cyrivan.HomeViewerNs
{
    public interface IFarmBuildingModeInfo
    {
        Vector3 CheckCameraArea(Vector3 cameraWorldPos, float zoom);
        Vector3 GetUnitWorldPos(Unit unit);
        CeilIndex GetCeilIndexByWorldPos(Vector3 worldPos);
        bool IsValidIndex(CeilIndex index);
        Transform CameraTrans { get; }
        float GetCameraHeight(Vector3 cameraPos);
    }

    public interface ISelector
    {
        /// <summary>
        /// GetPosCeil also returns a distance through its out parameter, and can include locked
        /// areas when asked.
        /// </summary>
        CeilIndex GetPosCeil(Vector3 pos, bool includeLockArea, out float dis);
        Vector3 GetCeilPos(CeilIndex index);
        Area GetUnitAreaFromCeil(CeilIndex index);
        bool ShowFocusArea(Area area, PreviewItemType previewItemType, bool canTakeUp);
        void HideFocusArea(Area area);
        bool IsGround();
        void SetPreviewParent(Transform preview);
        void FreshPreviewRotation(Transform preview, ItemPutInfo info);
        void FreshPreviewPosition(Transform preview, ItemPutInfo info, Area area);
    }

    public enum PreviewItemType
    {
        Normal,
        Floor,
        Machine,
        Axe,
        Max
    }
}
