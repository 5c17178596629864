namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// This attribute stores a lower bound for a field as a float.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// The minimum value the field can get.
        /// </summary>
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
