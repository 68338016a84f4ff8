using System.IO;
using Expressions;
using Localization;

namespace App.Validation
{
	/// <summary>
	/// 系统库的目录结构
	/// </summary>
	internal class SystemLibrary : ContentFolder
	{

		#region Construction

		/// <summary>
		/// 使用指定的完整文件路径初始化新实例
		/// </summary>
		/// <param name="fullPath">文件完整存储路径</param>
		public SystemLibrary(string fullPath) : base(fullPath)
		{
		}
		#endregion

		#region Functions

		/// <summary>
		/// 获取目录名
		/// </summary>
		/// <returns></returns>
		public override string DirectoryName()
		{
			return StringTable.AITableData_fileName();
		}

		/// <summary>
		/// 获取完整路径
		/// </summary>
		/// <returns></returns>
		public override string BasePath()
		{
			// The full path is Name combined with the same string-table name that DirectoryName
			// returns.
			return Path.Combine(Name, StringTable.AITableData_fileName());
		}

		/// <summary>
		/// 是否锁定
		/// </summary>
		/// <returns></returns>
		public override bool IsLocked()
		{
			// System libraries never report locked, unlike UserLibrary.
			return false;
		}

		#endregion
	}
}
