/*
 * A PropertyAttribute carrying a readonly name string and a writable dirty flag.
 */
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;

        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }
}
