/*
 * Drives one Unity legacy AnimationState from a node inside a blend graph. The clip is looked up
 * by name on the library's animation target. Each frame, Update combines the cached weight and
 * speed inputs, the owning blend graph's weight and the library's global speed. It writes the
 * resulting weight, speed, layer, blend mode and wrap mode into the state, but only when weight or
 * speed changed. It then publishes normalized time on output port 0 and adds root movement into
 * the library's accumulators. Graph status changes enable, reset or disable the state, and
 * renaming the clip releases and rebuilds the cached clip, state and mixing transforms.
 */
using UnityEngine;

namespace SageInternal
{
    public class SageAnimationClipNodeSlot : SageBaseNodeSlot
    {
        /// <summary>
        /// Input 0 carries weight and input 1 the speed factor, matching the order in which
        /// EnsureAllPortsCreated adds the two float inputs; output 0 receives normalized time.
        /// </summary>
        private const int mc_nWeightInputPortIndex = 0;
        private const int mc_nSpeedInputPortIndex = 1;
        private const int mc_nTimeOutputPortIndex = 0;

        private string m_szName = "Default";
        private float m_fBaseSpeed = 1.0f;
        private float m_fMaxSpeed = 2.0f;
        /// <summary>
        /// Last float values pushed into the weight and speed inputs; InputWeight and LocalSpeed
        /// use them only while the matching port has links.
        /// </summary>
        private float m_fInputWeight;
        private float m_fInputSpeed;
        /// <summary>
        /// Weight and speed from the last SetAnimState call; Update compares against these so
        /// unchanged frames do not touch the AnimationState.
        /// </summary>
        private float m_fPreviousFinalWeight;
        private float m_fPreviousFinalSpeed;
        /// <summary>
        /// Records whether this node enabled the state, independent of AnimationState.enabled, so
        /// EnableAnimState can detect a state that is already running for someone else.
        /// </summary>
        private bool m_bEnabled;
        private bool m_bApplyMovement = false;
        private bool m_bSetNormalisedProgress;
        /// <summary>
        /// Root motion per second at speed 1; Update scales it by speed, blend status, input weight
        /// and frame time before accumulating.
        /// </summary>
        private Vector3 m_oMovementAmount = Vector3.zero;
        private Vector3 m_oRotationAmount = Vector3.zero;

        private AnimationClip m_oAnimClip;
        private AnimationState m_oAnimState;

        public SageAnimationClipNodeSlot()
            : base()
        {
        }

        /// <summary>
        /// The config argument is not used here; settings are applied afterwards through
        /// ReadFromConfig.
        /// </summary>
        private static SageAnimationClipNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageAnimationClipNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.AnimationClip, new SageNodeSlotDefinition(Create));
        }

        public bool SetNormalisedProgress
        {
            get { return m_bSetNormalisedProgress; }
            set { m_bSetNormalisedProgress = value; }
        }

        public bool ApplyMovement
        {
            get { return m_bApplyMovement; }
            set { m_bApplyMovement = value; }
        }

        public Vector3 MovementAmount
        {
            get { return m_oMovementAmount; }
            set { m_oMovementAmount = value; }
        }

        public Vector3 RotationAmount
        {
            get { return m_oRotationAmount; }
            set { m_oRotationAmount = value; }
        }

        public ISageBlendGraph BlendGraph
        {
            // Null when there is no owning graph or it is not a blend graph, so callers that do
            // not check must only run under a blend graph.
            get { return (Graph != null && Graph is ISageBlendGraph) ? (Graph as ISageBlendGraph) : null; }
        }

        public float BaseSpeed
        {
            get { return m_fBaseSpeed; }
            set { m_fBaseSpeed = value; }
        }

        public float MaxSpeed
        {
            get { return m_fMaxSpeed; }
            set { m_fMaxSpeed = value; }
        }

        /// <summary>
        /// For example, local speed 1.5 with library global speed 2 gives 3; without a library the
        /// local speed is returned unchanged.
        /// </summary>
        public float FinalSpeed
        {
            get
            {
                float fSpeed = LocalSpeed;

                if (Library != null)
                {
                    fSpeed *= Library.GlobalSpeed;
                }

                return fSpeed;
            }
        }

        public float InputWeight
        {
            get
            {
                // With no linked weight input the node contributes full weight 1, so an
                // unconnected clip follows only the blend graph's own weight.
                if (Inputs.Count > 0 && Inputs[mc_nWeightInputPortIndex].Links.Count > 0)
                {
                    return m_fInputWeight;
                }

                return 1.0f;
            }
        }

        public float LocalSpeed
        {
            get
            {
                // A linked speed input lerps between BaseSpeed and MaxSpeed; with the defaults 1
                // and 2, an input of 0.5 gives 1.5, and Mathf.Lerp clamps the factor to 0..1. In
                // normalised-progress mode the input drives time instead, so speed stays at
                // BaseSpeed.
                if (Inputs.Count > mc_nSpeedInputPortIndex && Inputs[mc_nSpeedInputPortIndex].Links.Count > 0 && SetNormalisedProgress == false)
                {
                    return Mathf.Lerp(BaseSpeed, MaxSpeed, m_fInputSpeed);
                }

                return BaseSpeed;
            }
        }

        public float InputSpeed
        {
            get { return m_fInputSpeed; }
        }

        /// <summary>
        /// Same lerp as LocalSpeed; Update writes it into the state's normalizedTime when
        /// SetNormalisedProgress is on.
        /// </summary>
        public float NormalisedProgress
        {
            get { return Mathf.Lerp(BaseSpeed, MaxSpeed, m_fInputSpeed); }
        }

        public WrapMode WrapMode
        {
            get
            {
                // The outermost blend graph's wrap mode wins, so all clips in one nested tree
                // share a mode; with no blend graph at all the clip loops.
                ISageBlendGraph oBlendGraph = BlendGraph;

                if (oBlendGraph != null)
                {
                    ISageBlendGraph oTopParent = oBlendGraph.TopParentBlendGraph;

                    if (oTopParent != null)
                    {
                        return oTopParent.WrapMode;
                    }
                    else
                    {
                        return oBlendGraph.WrapMode;
                    }
                }

                return WrapMode.Loop;
            }
        }

        public string Name
        {
            get { return m_szName; }
            set
            {
                // Assigning the same name does nothing. A new name means a different
                // AnimationState, so the old one is zeroed, disabled, removed from the parent
                // state graph's mixing transforms and released before the new one is fetched.
                if (value != m_szName)
                {
                    // Only resets the outgoing state; SetAnimState turns WrapMode.Default into
                    // ClampForever.
                    SetAnimState(0.0f, 1.0f, 0, AnimationBlendMode.Blend, WrapMode.Default, false);
                    DisableAnimState();

                    if (BlendGraph != null && BlendGraph.ParentStateGraph != null)
                    {
                        BlendGraph.ParentStateGraph.RemoveMixingTransforms(m_oAnimState);
                    }

                    // Releases the old state from the library and nulls the clip and state, so
                    // InitCache starts from nothing for the new name.
                    ClearCache();

                    m_szName = value;

                    InitCache();

                    EnableAnimState();

                    // Layer and blend mode come from the top state graph when one is reachable;
                    // otherwise layer 0 and Blend are used.
                    SetAnimState(0.0f, FinalSpeed, (BlendGraph != null && BlendGraph.TopParentStateGraph != null ? BlendGraph.TopParentStateGraph.Layer : 0), (BlendGraph != null && BlendGraph.TopParentStateGraph != null ? BlendGraph.TopParentStateGraph.BlendMode : AnimationBlendMode.Blend), WrapMode, false);

                    // Negative speed plays backwards, so playback starts from the end (normalized
                    // 1) instead of the start.
                    if (LocalSpeed < 0.0f)
                    {
                        SetAnimTime(1.0f);
                    }
                    else
                    {
                        SetAnimTime(0.0f);
                    }

                    if (BlendGraph != null && BlendGraph.ParentStateGraph != null)
                    {
                        BlendGraph.ParentStateGraph.AddMixingTransforms(m_oAnimState);
                    }
                }
            }
        }

        public AnimationState AnimState
        {
            get { return m_oAnimState; }
        }

        public AnimationClip AnimClip
        {
            get { return m_oAnimClip; }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.AnimationClip; }
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            // Only float values coming from output ports are accepted, and the port index picks
            // weight or speed; other indices are ignored. The cast requires value to be a boxed
            // float.
            if (source.VariableType == SageVariableType.Float && source.PortDirection == SageNodePortDirection.Output && portIndex == mc_nWeightInputPortIndex)
            {
                m_fInputWeight = (float)value;
            }
            else if (source.VariableType == SageVariableType.Float && source.PortDirection == SageNodePortDirection.Output && portIndex == mc_nSpeedInputPortIndex)
            {
                m_fInputSpeed = (float)value;
            }
        }

        public override void Init()
        {
            base.Init();
        }

        public override void PostInit()
        {
            base.PostInit();

            // The cache is filled even for a stopped graph, but the state is enabled only when the
            // graph is running. This path dereferences BlendGraph.TopParentStateGraph, so it
            // requires a blend graph with a top state graph.
            InitCache();

            if (Graph.Status != SageStatus.Stopped)
            {
                EnableAnimState();

                SetAnimState(0.0f, FinalSpeed, BlendGraph.TopParentStateGraph.Layer, BlendGraph.TopParentStateGraph.BlendMode, WrapMode, false);
            }
        }

        public void ClearCache()
        {
            // Virtual graphs never registered their state with the library, so no release happens
            // for them; the clip and state references are cleared in every case.
            if ((Library != null) && (Graph != null) && (Graph.VirtualGraph == false) && (m_oAnimState != null))
            {
                (Library as SageBaseLibrary).RemoveUsedAnimation(m_oAnimState, this);
            }

            m_oAnimClip = null;
            m_oAnimState = null;
        }

        public void InitCache()
        {
            if ((Library != null) && (Library.AnimTarget != null))
            {
                // An unknown name gives a null clip, and then m_oAnimState is left as it was; the
                // Name setter clears it beforehand.
                m_oAnimClip = Library.AnimTarget.GetClip(m_szName);

                if (m_oAnimClip != null)
                {
                    m_oAnimState = Library.AnimTarget[m_szName];
                }

                // Registration records this node as a user of the state with the library; virtual
                // graphs are excluded, matching ClearCache.
                if ((Graph != null) && (Graph.VirtualGraph == false) && (m_oAnimState != null))
                {
                    (Library as SageBaseLibrary).AddUsedAnimation(m_oAnimState, this);
                }
            }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // The two checks run in sequence: a node with no inputs gets both the weight and speed
            // ports, and one with only a weight port gets the speed port.
            if (Inputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }

            if (Inputs.Count == 1)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }
        }

        public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            base.OnGraphStatusChanged(oldStatus, newStatus);

            if (newStatus == SageStatus.Playing)
            {
                // Weight starts at 0 and is raised by the next Update; time is placed at 0 or 1
                // depending on playback direction.
                EnableAnimState();

                SetAnimState(0.0f, FinalSpeed, BlendGraph.TopParentStateGraph.Layer, BlendGraph.TopParentStateGraph.BlendMode, WrapMode, true);

                if (LocalSpeed < 0.0f)
                {
                    SetAnimTime(1.0f);
                }
                else
                {
                    SetAnimTime(0.0f);
                }
            }
            else if (newStatus == SageStatus.Stopped)
            {
                // Weight is zeroed and speed reset to 1 before disabling; DisableAnimState also
                // rewinds time to 0.
                SetAnimState(0.0f, 1.0f, BlendGraph.TopParentStateGraph.Layer, BlendGraph.TopParentStateGraph.BlendMode, WrapMode, true);

                DisableAnimState();
            }
        }

        public override bool IsActive()
        {
            // Looping modes count as active while the state is enabled, and one-shot modes count
            // as active until the end is reached, as decided in IsAnimPlaying.
            if (IsAnimPlaying())
            {
                return true;
            }

            return base.IsActive();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            ISageBlendGraph oBlendGraph = BlendGraph;

            if (oBlendGraph != null)
            {
                ISageStateGraph oParentStateGraph = oBlendGraph.TopParentStateGraph;

                // For example, blend graph weight 0.5 and input weight 0.8 give 0.4.
                float fFinalWeight = oBlendGraph.FinalWeight * InputWeight;
                float fFinalSpeed = FinalSpeed;

                // @NOTE: Auto speed stuff
                // Used by syncing anims
                {
                    // Sync settings come from the outermost blend graph, so every clip in a nested
                    // tree uses the same ones.
                    ISageBlendGraph oAutoSpeedGraph = BlendGraph;

                    if (oAutoSpeedGraph.TopParentBlendGraph != null)
                    {
                        oAutoSpeedGraph = oAutoSpeedGraph.TopParentBlendGraph;
                    }

                    if ((oAutoSpeedGraph.SyncAnims == true) && (oAutoSpeedGraph.SyncNormalizedSpeed > 0.0f))
                    {
                        bool bSpeedReversed = (fFinalSpeed < 0.0f);

                        // Speed is set so that clips of different lengths stay in step: a 2-second
                        // clip with SyncNormalizedSpeed 0.5 gets speed 1. The sign of the original
                        // speed is kept.
                        fFinalSpeed = (GetMaxTime() * oAutoSpeedGraph.SyncNormalizedSpeed);

                        if (bSpeedReversed)
                        {
                            fFinalSpeed *= -1.0f;

                            // In editor preview, the shared normalized time is applied directly,
                            // mirrored as 1 − t when reversed; a negative SyncNormalizedTime skips
                            // this.
                            if ((Application.isPlaying == false) && (SageFactory.LibraryDebugActive == true) && (oAutoSpeedGraph.SyncNormalizedTime >= 0.0f))
                            {
                                SetAnimTime(1.0f - oAutoSpeedGraph.SyncNormalizedTime);
                            }
                        }
                        else
                        {
                            if ((Application.isPlaying == false) && (SageFactory.LibraryDebugActive == true) && (oAutoSpeedGraph.SyncNormalizedTime >= 0.0f))
                            {
                                SetAnimTime(oAutoSpeedGraph.SyncNormalizedTime);
                            }
                        }
                    }
                }

                if (m_bSetNormalisedProgress)
                {
                    SetAnimTime(NormalisedProgress);
                }

                // An exact comparison with the last written values skips redundant writes. A NaN
                // weight is stored as 0 by SetAnimState, so it does not force a write every frame.
                if (fFinalWeight != m_fPreviousFinalWeight || fFinalSpeed != m_fPreviousFinalSpeed)
                {
                    SetAnimState(fFinalWeight, fFinalSpeed, oParentStateGraph.Layer, oParentStateGraph.BlendMode, WrapMode, true);
                }

                // Outside play mode Unity does not advance the state, so with library debugging
                // on, time is stepped by deltaTime × speed and the clip is sampled onto the target
                // GameObject.
                if ((Application.isPlaying == false) && (SageFactory.LibraryDebugActive == true) && (m_oAnimClip != null) && (m_oAnimState != null))
                {
                    m_oAnimState.time = (m_oAnimState.time + (deltaTime * fFinalSpeed));

                    // Caps normalized time at 1 so ClampForever holds the last frame.
                    if ((WrapMode == WrapMode.ClampForever) && (m_oAnimState.normalizedTime > 1.0f))
                    {
                        m_oAnimState.normalizedTime = 1.0f;
                    }

                    Library.AnimTarget.gameObject.SampleAnimation(m_oAnimClip, m_oAnimState.time);
                }

                if(Outputs.Count > 0)
                {
                    // Normalized time goes out, or 0 when the state is missing or was not enabled
                    // by this node.
                    Outputs[mc_nTimeOutputPortIndex].Value = GetAnimTime();
                }

                // @NOTE: Movement stuff
                {
                    // Movement is added only in play mode, with positive weight and nonzero speed.
                    // The sign of speed is dropped, so reverse playback still moves along
                    // MovementAmount.
                    if ((m_bApplyMovement == true) && (fFinalWeight > 0.0f) && (Mathf.Abs(fFinalSpeed) > 0.0f))
                    {
                        if (Application.isPlaying == true && m_oMovementAmount.sqrMagnitude > 0.0f)
                        {
                            // For example, MovementAmount (0,0,2), speed 1.5, StatusPerc 1, input
                            // weight 1 and deltaTime 0.1 add (0,0,0.3).
                            Vector3 oMovementDelta = (m_oMovementAmount * Mathf.Abs(fFinalSpeed) * oBlendGraph.StatusPerc) * InputWeight * deltaTime;

                            Library.MovementAccumulator += oMovementDelta;
                        }

                        if (Application.isPlaying == true && m_oRotationAmount.sqrMagnitude > 0.0f)
                        {
                            Vector3 oRotationDelta = (m_oRotationAmount * Mathf.Abs(fFinalSpeed) * oBlendGraph.StatusPerc) * InputWeight * deltaTime;

                            Library.RotationAccumulator += oRotationDelta;
                        }
                    }
                }
            }
        }

        private void EnableAnimState()
        {
            if (m_oAnimState != null)
            {
                // The state being enabled while this node has not enabled it means another user is
                // already driving the same clip; the error is logged, but the state is enabled
                // anyway.
                if (m_oAnimState.enabled == true && m_bEnabled == false)
                {
                    Debug.LogError("[Sage] Anim State \"" + m_oAnimState.name + "\" is already active!  This could indicate that an animation is being used multiple times simultaneously, which will produce undesired results.");
                }

                m_bEnabled = true;

                m_oAnimState.enabled = true;
            }
        }

        private void DisableAnimState()
        {
            if (m_oAnimState != null)
            {
                m_bEnabled = false;

                // Disabling also zeroes weight and rewinds time, so the next enable starts from
                // the beginning.
                m_oAnimState.enabled = false;
                m_oAnimState.weight = 0.0f;

                m_oAnimState.time = 0.0f;
            }
        }

        private void SetAnimState(float weight, float speed, int layer, AnimationBlendMode blendMode, WrapMode wrapMode, bool displayError)
        {
            if (m_oAnimState != null)
            {
                // NaN is replaced before reaching Unity, and the 0 is also what gets stored as the
                // previous weight.
                if (float.IsNaN(weight))
                {
                    weight = 0.0f;
                }

                m_oAnimState.blendMode = blendMode;

                // Default, Once and Clamp become ClampForever, so the state holds its last frame;
                // IsAnimPlaying still uses the graph's mode to decide when a one-shot clip is
                // done.
                if (wrapMode == WrapMode.Default || wrapMode == WrapMode.Once || wrapMode == WrapMode.Clamp)
                {
                    m_oAnimState.wrapMode = WrapMode.ClampForever;
                }
                else
                {
                    m_oAnimState.wrapMode = wrapMode;
                }

                m_oAnimState.weight = weight;
                m_oAnimState.speed = speed;
                m_oAnimState.layer = layer;

                // Only a state this node enabled is touched: it stays enabled unless the library
                // is suspended with a global weight of exactly 0.
                if (m_bEnabled)
                {
                    m_oAnimState.enabled = (Library.IsSuspended == false || Library.GlobalWeight != 0.0f);
                }
            }
            else if (displayError == true)
            {
                if (Library == null || Library.AnimTarget == null)
                {
                    Debug.LogError("[Sage] Trying to set an anim clip weight when the anim target doesn't exist, \"" + m_szName + "\"!");
                }
                else
                {
                    Debug.LogError("[Sage] Trying to set an anim clip weight on an anim clip that doesn't exist, \"" + m_szName + "\"!");
                }
            }

            m_fPreviousFinalWeight = weight;
            m_fPreviousFinalSpeed = speed;
        }

        private void SetAnimTime(float normalizedTime)
        {
            if (m_oAnimState != null)
            {
                m_oAnimState.normalizedTime = normalizedTime;
            }
        }

        private float GetAnimTime()
        {
            if (m_oAnimState != null && m_bEnabled)
            {
                return m_oAnimState.normalizedTime;
            }

            return 0.0f;
        }

        private bool IsAnimPlaying()
        {
            if (m_oAnimState != null && m_bEnabled)
            {
                // Default and Once play until normalized time reaches the end in the playback
                // direction. Loop, PingPong and ClampForever never finish. Clamp and any other
                // mode fall to the default branch and report not playing.
                switch(WrapMode)
                {
                    case WrapMode.Default:
                    case WrapMode.Once:
                    {
                        if (LocalSpeed < 0.0f)
                        {
                            return (m_oAnimState.normalizedTime > 0.0f);
                        }
                        else
                        {
                            return (m_oAnimState.normalizedTime < 1.0f);
                        }
                    }
                    case WrapMode.Loop:
                    case WrapMode.PingPong:
                    case WrapMode.ClampForever:
                    {
                        return true;
                    }
                    default:
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        public float GetCurrentTime()
        {
            if (m_oAnimState != null && m_bEnabled)
            {
                return m_oAnimState.time;
            }

            return 0.0f;
        }

        public float GetNormalizedTime()
        {
            if (m_oAnimState != null && m_bEnabled)
            {
                return m_oAnimState.normalizedTime;
            }

            return 0.0f;
        }

        /// <summary>
        /// Clip length in seconds, or float.MaxValue when no state is cached.
        /// </summary>
        public float GetMaxTime()
        {
            if (m_oAnimState != null)
            {
                return m_oAnimState.length;
            }
            else
            {
                return float.MaxValue;
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // Goes through the Name property, so a name different from the current one rebuilds
            // the cached state right away.
            Name = Config.Strings.Get("Name", Name);

            BaseSpeed = Config.Floats.Get("BaseSpeed", BaseSpeed);
            MaxSpeed = Config.Floats.Get("MaxSpeed", MaxSpeed);

            ApplyMovement = Config.Bools.Get("ApplyMovement", ApplyMovement);
            
            SetNormalisedProgress = Config.Bools.Get("SetNormalisedProgress", SetNormalisedProgress);
            
            MovementAmount = Config.Vector3s.Get("MovementAmount", MovementAmount);
            RotationAmount = Config.Vector3s.Get("RotationAmount", RotationAmount);

            // Has no effect when no state is cached.
            EnableAnimState();
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            // The node's own values are written into Config before the base call returns that
            // config.
            Config.Strings.Set("Name", Name);

            Config.Floats.Set("BaseSpeed", BaseSpeed);
            Config.Floats.Set("MaxSpeed", MaxSpeed);

            Config.Bools.Set("ApplyMovement", ApplyMovement);

            Config.Bools.Set("SetNormalisedProgress", SetNormalisedProgress);
            
            Config.Vector3s.Set("MovementAmount", MovementAmount);
            Config.Vector3s.Set("RotationAmount", RotationAmount);

            return base.WriteToConfig();
        }
    }
}
