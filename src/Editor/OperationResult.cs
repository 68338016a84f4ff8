/*
 * Holds an immutable validation outcome: a success flag, a message and a list of errors. It can
 * only be built through the factory methods, and the base command handler reads it after Validate.
 * It is a different type from App.Search.OperationResult, which the session methods return.
 */
using System.Collections.Generic;

namespace Editor
{
    /// <summary>
    /// 校验结果
    /// </summary>
    internal sealed class OperationResult
    {
        /// <summary>
        /// 是否校验成功
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// 错误文案
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// 错误清单
        /// </summary>
        public List<string> Errors { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        private OperationResult(bool isSuccess, string message, List<string> errors)
        {
            this.IsSuccess = isSuccess;
            // Null inputs become an empty string and an empty list, so callers can read Message
            // and Errors without null checks.
            this.Message = message ?? string.Empty;
            this.Errors = errors ?? new List<string>();
        }

        /// <summary>
        /// 创建空校验成功结果
        /// </summary>
        public static OperationResult CreateSuccess()
        {
            return new OperationResult(true, Localization.StringTable.nxf(), new List<string>());
        }

        /// <summary>
        /// 创建校验失败结果
        /// </summary>
        public static OperationResult CreateFailure(params string[] errors)
        {
            // Null, empty and whitespace-only entries are dropped; CreateFailure("a", " ", null,
            // "b") keeps ["a","b"].
            List<string> errorList = errors == null ? new List<string>() : System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(errors, error => !string.IsNullOrWhiteSpace(error)));
            // With no usable errors the message falls back to nxg, yet IsSuccess stays false;
            // otherwise it is the errors joined with the CachedText71 separator.
            string message = errorList.Count == 0 ? Localization.StringTable.nxg() : string.Join(Localization.StringTable.CachedText71(), errorList);
            return new OperationResult(false, message, errorList);
        }

        /// <summary>
        /// 创建校验失败结果
        /// </summary>
        public static OperationResult CreateFailureFromList(List<string> errors)
        {
            // A null list becomes an empty array, so this path ends with the nxg message and an
            // empty Errors list.
            return CreateFailure(errors == null ? new string[0] : errors.ToArray());
        }
    }
}
