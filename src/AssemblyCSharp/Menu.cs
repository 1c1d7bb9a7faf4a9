/*
 * Declares an empty Menu class whose only member is a parameterless constructor that does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Object = UnityEngine.Object;
using System;

using Random = UnityEngine.Random;

using UnityEngine.EventSystems;

namespace AssemblyCSharp
{
	public class Menu
	{
		public Menu ()
		{
		}


	}
}
