/*
 * Runs the main camera through a stack of controllers in which only the top one acts, with named
 * components wrapped around it. Awake indexes the controllers by name and initialises every
 * component. InitFocus then clears the stack and pushes the third-person controller. A push or pop
 * exits the old top, enters the new one and hands both to ChangeController, which may start a
 * blender. Each un-paused LateUpdate runs the components' pre hooks, the top controller and the
 * post hooks on one shared CameraAgent, blends, copies the agent to the camera and only then fires
 * the change callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Drives the main camera: a stack of controllers of which only the top one runs, the
    /// components that work around every controller, blends between controllers, and pauses.
    /// Each frame (LateUpdate) the components' pre hooks, the controller and the post hooks write
    /// one CameraAgent, which then goes to the camera.
    /// </summary>
    public partial class CameraManager : MonoBehaviour
    {
        /// <summary>
        /// Speed given to the GenericBlender that a lerped change uses when its arguments carry no
        /// blender of their own.
        /// </summary>
        private const float DefaultLerpMultiple = 3f;

        /// <summary>
        /// Awake sets this to the last instance to wake. OnDestroy clears it only while it still
        /// points at this instance, so destroying an older manager leaves a newer one registered.
        /// </summary>
        public static CameraManager Instance { get; private set; }

        public Camera sourceCamera;

        public List<BaseCameraController> controllerList = new List<BaseCameraController>();

        public List<BaseCameraComponent> componentList = new List<BaseCameraComponent>();

        /// <summary>
        /// Whether the focus-NPC view moves the camera; a talking NPC then looks at the camera.
        /// </summary>
        public bool focusNPCCameraWillMove = true;

        /// <summary>
        /// Fired from LateUpdate once the change has settled, meaning no blend is left. Several
        /// pushes or pops before then produce a single call, and no call comes while frames are
        /// skipped for pause or a missing camera.
        /// </summary>
        public Action OnCameraControllerChangedCB;

        /// <summary>
        /// Controllers keyed by Name. A later entry in controllerList with the same name overwrites
        /// the earlier one, so only the later one can be pushed.
        /// </summary>
        private readonly Dictionary<string, ICameraController> mControllers = new Dictionary<string, ICameraController>();
        /// <summary>
        /// The active stack; its last element is the current controller. Nothing stops the same
        /// controller from appearing more than once.
        /// </summary>
        private readonly List<ICameraController> mStack = new List<ICameraController>();
        private readonly BoolLogicOr mPauseLogic = new BoolLogicOr();
        /// <summary>
        /// One agent reused every frame and seeded from the camera in Awake. Any value a frame does
        /// not write carries over from the previous frame.
        /// </summary>
        private CameraAgent mAgent;
        private ICameraBlender mBlender;
        /// <summary>
        /// The top controller before the most recent change; the blender blends from it toward the
        /// current one.
        /// </summary>
        private ICameraController mLastController;
        private bool mPause;
        /// <summary>
        /// Set by every push or pop and cleared when OnCameraControllerChangedCB is fired.
        /// </summary>
        private bool mChangePending;
        private Transform mFocusTransform;

        public Camera SourceCamera
        {
            get { return sourceCamera; }
        }

        public Transform SourceTransform
        {
            get { return sourceCamera.transform; }
        }

        public bool IsBlending
        {
            get { return mBlender != null && mBlender.IsBlending; }
        }

        public string CurrentCameraControllerName
        {
            get { return CurrentController == null ? null : CurrentController.Name; }
        }

        public bool IsFocusNPCCameraWillMove
        {
            get { return focusNPCCameraWillMove; }
        }

        public bool Pause
        {
            get { return mPause; }
            // The combined state is read before the flag changes, so NotifyPause can tell whether
            // the overall pause really flipped. Setting the flag while a registered pause value
            // already holds the camera sends no notice.
            set
            {
                bool was = IsPaused;
                mPause = value;
                NotifyPause(was);
            }
        }

        private bool IsPaused
        {
            // The camera is paused when the local flag is set or when the registered pause values
            // give a true Result.
            get { return mPause || mPauseLogic.Result; }
        }

        private ICameraController CurrentController
        {
            // Null when the stack is empty.
            get { return mStack.Count == 0 ? null : mStack[mStack.Count - 1]; }
        }

        private void Awake()
        {
            Instance = this;
            mAgent = new CameraAgent();
            if (sourceCamera != null)
            {
                // The agent starts from the camera's current state, so the first frame keeps
                // whatever the camera already had for values it does not write.
                CameraAgent.TransferToAgent(sourceCamera, mAgent);
            }

            for (int i = 0; i < controllerList.Count; i++)
            {
                ICameraController controller = controllerList[i];
                // Each controller is initialised once here. It only becomes active later, through
                // a push.
                controller.Init();
                mControllers[controller.Name] = controller;
            }

            for (int i = 0; i < componentList.Count; i++)
            {
                ((ICameraComponent)componentList[i]).Init();
            }

            // The effect components get what they drive: the camera's depth of field and lookup.
            SendArgumentsToComponent("DOF", new DOFComponent());
            SendArgumentsToComponent("LUT", new LUTComponent());
        }

        private void OnDestroy()
        {
            // Every component is told it is disabled and then disposed, whatever its IsEnable
            // state.
            for (int i = 0; i < componentList.Count; i++)
            {
                ((ICameraComponent)componentList[i]).OnComponentDisable();
                ((ICameraComponent)componentList[i]).Dispose();
            }

            // Controllers are disposed through the name index rather than the stack, so
            // controllers that were never pushed are disposed too.
            foreach (ICameraController controller in mControllers.Values)
            {
                controller.Dispose();
            }

            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Starts the camera on the player: the third-person controller around the focus, with the
        /// mouse as its input, and the depth of field on the focus.
        /// </summary>
        public void InitFocus(Transform focus)
        {
            mFocusTransform = focus;
            // Clearing the stack drops earlier controllers without calling OnActiveExit on them.
            // The push below therefore finds no previous top.
            mStack.Clear();
            PushStackActiveController("StandardThirdPersonCamera", new CameraFocusArg { FocusTransform = focus },
                new BaseMouseInputCameraArg { InputSource = MouseInputSource.Instance });
            SendArgumentsToComponent("DOF", new CameraFocusArg { FocusTransform = focus });
        }

        public void PushStackActiveController(string name, params object[] args)
        {
            PushStackActiveController(name, false, args);
        }

        /// <summary>
        /// Puts the named controller on top: the old top leaves its active state and is told it is
        /// covered, the new one is entered with the arguments; with isLerp the view blends over.
        /// </summary>
        public void PushStackActiveController(string name, bool isLerp, params object[] args)
        {
            ICameraController controller;
            // An unknown name logs a warning and leaves the stack and the blend untouched.
            if (!mControllers.TryGetValue(name, out controller))
            {
                Debug.LogWarning("No camera controller named " + name);
                return;
            }

            ICameraController last = CurrentController;
            if (last != null)
            {
                // The old top receives the same args as the new controller: first it exits, then
                // it is told it has been covered.
                last.OnActiveExit();
                last.OnPushToStack(args);
            }

            // Pushing the controller that is already on top is allowed. It is exited, told of the
            // push and entered again.
            mStack.Add(controller);
            controller.OnActiveEnter(args);
            ChangeController(last, isLerp, args);
        }

        public void PopStackActiveController(params object[] args)
        {
            PopStackActiveController(false, args);
        }

        /// <summary>
        /// Takes the top controller off and enters the one below it, told it is uncovered, with
        /// the arguments. A name among the arguments pops only while that controller is on top.
        /// The last controller stays.
        /// </summary>
        public void PopStackActiveController(bool isLerp, params object[] args)
        {
            ICameraController last = CurrentController;
            // With fewer than two entries a pop does nothing, so the bottom controller is never
            // removed by a pop.
            if (last == null || mStack.Count < 2)
            {
                return;
            }

            // Only the first string among the args counts. For example, with
            // "StandardThirdPersonCamera" on top, a pop given "Dialog" returns without change,
            // while a pop given no string always proceeds.
            string name = FilterName(args);
            if (name != null && name != last.Name)
            {
                return;
            }

            last.OnActiveExit();
            mStack.RemoveAt(mStack.Count - 1);
            // At least one entry remains after the removal, so the new top exists. It hears
            // OnPopFromStack before OnActiveEnter, both with the same args.
            CurrentController.OnPopFromStack(args);
            CurrentController.OnActiveEnter(args);
            ChangeController(last, isLerp, args);
        }

        public void SendArgumentsToCurrentController(params object[] args)
        {
            if (CurrentController != null)
            {
                CurrentController.OnReceiveArguments(args);
            }
        }

        public void SendArgumentsToComponent(string name, params object[] args)
        {
            BaseCameraComponent component = FindComponent(name);
            if (component == null)
            {
                Debug.LogWarning("No camera component named " + name);
                return;
            }

            ((ICameraComponent)component).OnReceiveArguments(args);
        }

        public object GetComponentHandler(string name)
        {
            BaseCameraComponent component = FindComponent(name);
            // Returns null both for an unknown name and whenever GetHandler itself returns null.
            return component == null ? null : ((ICameraComponent)component).GetHandler();
        }

        public void EnableCameraComponent(string name)
        {
            BaseCameraComponent component = FindComponent(name);
            if (component != null)
            {
                component.EnableComponent();
            }
        }

        public void DisableCameraComponent(string name)
        {
            BaseCameraComponent component = FindComponent(name);
            if (component != null)
            {
                component.DisableComponent();
            }
        }

        public bool IsEnabledCameraComponent(string name)
        {
            BaseCameraComponent component = FindComponent(name);
            // False for an unknown name as well as for a disabled component.
            return component != null && component.IsEnable;
        }

        public void AddCameraPause(BoolLogic.IValue value)
        {
            // As with the Pause setter, adding or removing a value sends notices only when the
            // combined pause state changes.
            bool was = IsPaused;
            mPauseLogic.Add(value);
            NotifyPause(was);
        }

        public void RemoveCameraPause(BoolLogic.IValue value)
        {
            bool was = IsPaused;
            mPauseLogic.Remove(value);
            NotifyPause(was);
        }

        /// <summary>
        /// Shakes the camera with one of the clips (Resources paths), picked at random.
        /// </summary>
        public void ShowCameraWiggle(string[] clips)
        {
            // The wiggle goes to the current controller as arguments. With an empty stack it is
            // dropped without a warning.
            SendArgumentsToCurrentController(new CameraWiggleArg { Type = WiggleType.MainCamera, HyperWigglePathsArray = clips });
        }

        private void Update()
        {
            // Update and FixedUpdate forward to the top controller even while paused; only
            // LateUpdate checks the pause.
            ICameraAlternativeUpdate alternative = CurrentController as ICameraAlternativeUpdate;
            if (alternative != null)
            {
                alternative.Update();
            }
        }

        private void FixedUpdate()
        {
            ICameraAlternativeUpdate alternative = CurrentController as ICameraAlternativeUpdate;
            if (alternative != null)
            {
                alternative.FixedUpdate();
            }
        }

        private void LateUpdate()
        {
            ICameraController controller = CurrentController;
            // While paused, with no controller or with no camera, the whole frame waits: hooks,
            // blending, the camera write and the pending change callback.
            if (IsPaused || controller == null || sourceCamera == null)
            {
                return;
            }

            // The controller's own LateUpdate runs before any component's pre hook.
            ICameraAlternativeUpdate alternative = controller as ICameraAlternativeUpdate;
            if (alternative != null)
            {
                alternative.LateUpdate();
            }

            // Pre hooks run in componentList order, so what an earlier component writes to the
            // agent is seen by later ones and by the controller.
            for (int i = 0; i < componentList.Count; i++)
            {
                if (componentList[i].IsEnable)
                {
                    ((ICameraComponent)componentList[i]).OnPreCameraUpdate(mAgent);
                }
            }

            controller.OnActiveUpdate(mAgent);

            // Post hooks run after the controller, so they can adjust what it wrote.
            for (int i = 0; i < componentList.Count; i++)
            {
                if (componentList[i].IsEnable)
                {
                    ((ICameraComponent)componentList[i]).OnPostCameraUpdate(mAgent);
                }
            }

            if (mBlender != null)
            {
                // The blender reworks the agent after all hooks, using the old and new
                // controllers. It is dropped as soon as it reports finished, so later frames skip
                // it.
                mBlender.BlendUpdate(mAgent, mLastController, controller);
                if (!mBlender.IsBlending)
                {
                    mBlender = null;
                }
            }

            // The camera receives only the finished agent, once per frame.
            CameraAgent.TransferToCamera(mAgent, sourceCamera);

            // Waiting for mBlender to be null delays the callback until a lerped change has
            // finished. A change without lerp fires it at the end of the next un-paused frame.
            if (mChangePending && mBlender == null)
            {
                mChangePending = false;
                if (OnCameraControllerChangedCB != null)
                {
                    OnCameraControllerChangedCB();
                }
            }
        }

        /// <summary>
        /// After a push or pop: starts the blend (the sender's blender, or the default one) and
        /// tells the listeners once the view has arrived, at the end of the next camera update.
        /// </summary>
        private void ChangeController(ICameraController last, bool isLerp, object[] args)
        {
            mLastController = last;
            // A change that arrives mid-blend ends the running blend through TeminateBlend. Any
            // new blend then starts from the mLastController just set.
            if (mBlender != null)
            {
                mBlender.TeminateBlend();
                mBlender = null;
            }

            if (isLerp)
            {
                // A CustomBlenderArg among the args with a non-null Blender is used. Otherwise a
                // GenericBlender with multiple 3 is created.
                CustomBlenderArg custom = CameraUtility.FilterArgument<CustomBlenderArg>(args);
                mBlender = custom != null && custom.Blender != null ? custom.Blender : new GenericBlender(DefaultLerpMultiple);
                mBlender.StartBlend();
            }

            // Set whether or not the change lerps, so every change leads to a callback.
            mChangePending = true;
        }

        private void NotifyPause(bool was)
        {
            bool now = IsPaused;
            // Only real transitions are reported: setting Pause to true twice sends one
            // OnPause(true).
            if (now == was)
            {
                return;
            }

            if (CurrentController != null)
            {
                CurrentController.OnPause(now);
            }

            // Every component hears of the pause, enabled or not, unlike the per-frame hooks.
            for (int i = 0; i < componentList.Count; i++)
            {
                ((ICameraComponent)componentList[i]).OnPause(now);
            }
        }

        private BaseCameraComponent FindComponent(string name)
        {
            // Returns the first component with that Name, skipping null list entries; null if none
            // matches.
            return componentList.Find(c => c != null && c.Name == name);
        }

        /// <summary>
        /// Returns the first string among the args, or null when args is null or holds no string.
        /// </summary>
        private static string FilterName(object[] args)
        {
            if (args == null)
            {
                return null;
            }

            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i] as string;
                if (name != null)
                {
                    return name;
                }
            }

            return null;
        }
    }
}
