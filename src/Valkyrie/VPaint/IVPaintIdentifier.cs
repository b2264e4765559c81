/*
 * Identifiers for vPaint are compared through IsEqualTo rather than Equals, so each implementer
 * decides what counts as the same, for example ignoring case as the documented example does.
 */
using UnityEngine;
using System;

namespace Valkyrie.VPaint
{
	/// <summary>
	/// Interface that ensure that the implementer can tell when two identifier objects are the same or not
	/// For example is to tell if two string are the same is needed to do:
	/// s1.ToLower().Equals(s2.ToLower())
	/// 
	/// Implementing the interface like this:
	/// public bool IsEqualTo(IVPaintIdentifier obj)
	/// {
	///  string thing = obj as string;
	///	 return Value.ToLower ().Equals (thing.ToLower ());
	///}
	/// allows to call:
	/// s1.IsEqualTo(s2)
	/// </summary>
	public interface IVPaintIdentifier
	{
		bool IsEqualTo(IVPaintIdentifier obj);
	}
}
