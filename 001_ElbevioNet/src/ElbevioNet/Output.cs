namespace ElbevioNet
{
    /// <summary>
    /// A method argument the Java side writes its output to; it goes over as its Index, and
    /// Request() returns the written bytes among its outputs.
    /// </summary>
    public sealed class Output
    {
        /// <summary>
        /// Index is this argument's position in the outputs list that Request() returns.
        /// </summary>
        public Output(int index = 0)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
