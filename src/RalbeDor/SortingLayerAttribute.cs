/*
 * Empty marker attribute derived from Unity's PropertyAttribute; it adds no members.
 */
using UnityEngine;

namespace RalbeDor
{
	public class SortingLayerAttribute : PropertyAttribute
	{
	}
}
