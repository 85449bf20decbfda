/*
 * Spawns a barrier model at an attach node on the dealer's model when the action begins and
 * destroys it when the action completes, firing "start" and "stop" effects at those two points
 * when an effect set is assigned. Begin and Complete have to run as a pair, because Complete
 * destroys the barrier that Begin stored in m_barrier.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerBarrier : Action {
    
    #region Properties

    [SerializeField] private string m_barrierAttachNode = "barrier";
    [SerializeField] private Model m_barrierPrefab = null;
    [SerializeField] private EffectSet m_effectSet = null;

    private Model m_barrier;

    private DealerController Controller {
        get { return Actor.GetComponent<DealerController>(); }
    }

    private SageController Animator {
        get { return Controller.Animator; }
    }

    private Targetable Targetable {
        get { return Actor.GetComponent<Targetable>(); }
    }

    #endregion Properties

    #region Methods

    public override bool Begin() {
        if (!base.Begin()) {
            return false;
        }

        Transform a_barrierAttach = Controller.Model.FindAttachNode(m_barrierAttachNode);
        m_barrier = Model.Create(m_barrierPrefab, a_barrierAttach);
        // Detaching the barrier right after creation leaves it at the node's world position but
        // stops it following the model. With no parent, the rotation and scale resets below apply
        // in world space.
        m_barrier.transform.parent = null;
        m_barrier.transform.localRotation = Quaternion.identity;
        m_barrier.transform.localScale = Vector3.one;

        if (m_effectSet != null) {
            m_effectSet.Init();
            m_effectSet.Trigger("start", m_barrier);
        }

        return true;
    }

    public override void Complete() {
        if (m_effectSet != null) {
            m_effectSet.Trigger("stop", m_barrier);
        }
        ObjectUtils.Destroy(m_barrier.gameObject);
        m_barrier = null;
        base.Complete();
    }

    #endregion Methods
}
