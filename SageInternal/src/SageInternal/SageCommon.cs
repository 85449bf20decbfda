using ProtoBuf.Meta;

using UnityEngine;

namespace SageInternal
{
    /////////////////////////////////////////////////////////////////////////////
    // SageMixingTransfromConfig
    // 
    // Stores the relative path from the mixing transform's parent to the mixing transform
    public class SageMixingTransfromConfig
    {
        public SageMixingTransfromConfig(string name, bool recursive)
        {
            m_szName = name;
            m_bRecursive = recursive;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Member Variables
        public string m_szName;
        public bool m_bRecursive;
    }


    /////////////////////////////////////////////////////////////////////////////
    // SageMixingTransfrom
    //
    // Mixing transform that is used by the runtime after the heirarchy has been
    // parsed into Unity Transforms.
    public struct SageMixingTransfrom
    {
        /////////////////////////////////////////////////////////////////////////////
        // Constructors
        public SageMixingTransfrom(Transform transform, bool recursive)
        {
            // The transform may be null and is not validated here.
            m_oTransform = transform;
            m_bRecursive = recursive;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Member Variables
        public Transform m_oTransform;
        public bool m_bRecursive;
    }
}
