/* Stand-in for the engine's LayerMask: a bit mask of layers, convertible to and from int, with the
   layer name table (the engine's built-in layers plus the ones the scripts ask for). */
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static string[] s_Names = CreateNames();

		int m_Mask;

		static string[] CreateNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "PLAYER";
			names[9] = "NPC";
			return names;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++)
			{
				if (s_Names[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
