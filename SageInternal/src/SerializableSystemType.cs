/*
 * Wraps a System.Type so Unity can serialize it. The type's name, assembly-qualified name and
 * assembly name are stored as serialized strings, while the Type itself sits in a private field
 * that Unity does not serialize. That cache is therefore empty after deserialization, so
 * SystemType rebuilds it on first access from the assembly-qualified name.
 */
using UnityEngine;
using System;

[Serializable]
public class SerializableSystemType
{
    [SerializeField]
    private string m_Name;

    [SerializeField]
    private string m_AssemblyQualifiedName;

    [SerializeField]
    private string m_AssemblyName;

    // --------------------------------------------------
    private Type m_SystemType;

    // --------------------------------------------------
    public SerializableSystemType(Type _SystemType)
    {
        m_SystemType = _SystemType;
        m_Name = _SystemType.Name;
        m_AssemblyQualifiedName = _SystemType.AssemblyQualifiedName;
        m_AssemblyName = _SystemType.Assembly.FullName;
    }

    public string Name { get { return m_Name; } }
    public string AssemblyQualifiedName { get { return m_AssemblyQualifiedName; } }
    public string AssemblyName { get { return m_AssemblyName; } }

    public Type SystemType
    {
        get
        {
            if (m_SystemType == null)
            {
                GetSystemType();
            }

            return m_SystemType;
        }
    }

    private void GetSystemType()
    {
        // Type.GetType returns null when the stored name does not resolve, and SystemType then
        // retries on every access.
        m_SystemType = Type.GetType(m_AssemblyQualifiedName);
    }

}
