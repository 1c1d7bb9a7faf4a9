/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    public class AssetsBundleUtils
    {

    }
}
