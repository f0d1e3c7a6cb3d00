/*
 * Function component that saves the source camera's world position and rotation on Record and puts
 * them back on Recovery. It enables itself at Init and returns itself as its handler.
 */
namespace Cyrivan.CameraSystemNs
{
	public class CameraTransformCacher : BaseCameraComponent
	{
		private bool mHasRecord;

		private UnityEngine.Vector3 mCachePosition;

		private UnityEngine.Quaternion mCacheRotation;

		public override string Name => "TransformCacher";

		public override string Tag => "Function";

		public UnityEngine.Vector3 RecordPosition => mCachePosition;

		public UnityEngine.Quaternion RecordRotation => mCacheRotation;

		public bool HasRecord => mHasRecord;

		protected override void Init()
		{
			base.Init();
			EnableComponent();
		}

		protected override object GetHandler()
		{
			return this;
		}

		public void Record()
		{
			mCachePosition = base.SourceCamera.transform.position;
			mCacheRotation = base.SourceCamera.transform.rotation;
			mHasRecord = true;
		}

		/// <summary>
		/// Restores only when a record exists and then clears it, so a second call without a new
		/// Record does nothing.
		/// </summary>
		public void Recovery()
		{
			if (mHasRecord)
			{
				base.SourceCamera.transform.position = mCachePosition;
				base.SourceCamera.transform.rotation = mCacheRotation;
				mHasRecord = false;
			}
		}
	}
}
