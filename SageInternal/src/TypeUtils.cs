/*
 * Collects each non-abstract type in a_type's own assembly that is assignable to a_type, including
 * a_type itself if it is concrete. Interfaces are abstract and so are left out, and other
 * assemblies are not searched.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class TypeUtils : MonoBehaviour
{
    public static List<Type> GetAllAssignableTypes(Type a_type)
    {
        List<Type> assignableTypes = new List<Type>();

        Type[] types = a_type.Assembly.GetTypes();

        foreach (Type type in types)
        {
            if (a_type.IsAssignableFrom(type) && !type.IsAbstract)
            {
                assignableTypes.Add(type);
            }
        }

        return assignableTypes;
    }

}
