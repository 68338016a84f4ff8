namespace App.Search
{
    /// <summary>
    /// Outcome of an operation: whether it succeeded, a message for the user and optional data.
    /// </summary>
    internal class OperationResult
    {
        private readonly bool success;

        private readonly string message;

        private readonly object data;

        public OperationResult(bool success, string message, object data = null)
        {
            this.success = success;
            this.message = message;
            this.data = data;
        }

        public bool Success()
        {
            return success;
        }

        public string Message()
        {
            return message;
        }

        public object Data()
        {
            return data;
        }
    }
}
