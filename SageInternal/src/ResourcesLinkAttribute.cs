/*
 * Unity property attribute that stores one Type argument for the field it marks.
 */
using System;
using UnityEngine;

public class ResourcesLinkAttribute : PropertyAttribute
{
	public readonly Type type;

	public ResourcesLinkAttribute(Type type)
	{
		this.type = type;
	}
}
