/*
 * Split panel for the quiz view. Its view model is a SystemLibrary over the package's data
 * directory, and it always reports no pending changes.
 */
using System.Drawing;
using Dialogs;
using Expressions;
using Localization;

namespace App.Validation
{
    internal class QuizMode : SplitPanel
    {
        public QuizMode(string pTitle, Image pIcon, ContentPackage pPackage)
            : base(pTitle, pIcon, StringTable.mif(), pPackage)
        {
            viewModel = new SystemLibrary(pPackage.DataDirectory());
        }

        public override bool HasPendingChanges()
        {
            return false;
        }
    }
}
