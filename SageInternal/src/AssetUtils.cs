/*
 * Finds each non-abstract type in the category type's own assembly that can be assigned to that
 * category, including the category itself when it is concrete.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class AssetUtils
{
	public AssetUtils()
	{
	}

	public static List<Type> GetTypes(Type a_category)
	{
		Type[] types = a_category.Assembly.GetTypes();

		List<Type> resultTypes = new List<Type>();
		foreach (Type type in types)
		{
			if (a_category.IsAssignableFrom(type) && !type.IsAbstract == true)
			{
				resultTypes.Add(type);
			}
		}

		return resultTypes;
	}
}
