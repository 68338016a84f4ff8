namespace Editor
{
    /// <summary>
    /// A pair of values reported as result data, e.g. the two names of an unknown command.
    /// </summary>
    internal sealed class ValuePair<T1, T2>
    {
        [Newtonsoft.Json.JsonProperty("source")]
        private readonly T1 source;

        [Newtonsoft.Json.JsonProperty("target")]
        private readonly T2 target;

        public ValuePair(T1 source, T2 target)
        {
            this.source = source;
            this.target = target;
        }
    }
}
