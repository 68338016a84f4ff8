/*
 * Split panel for the study view. Its view model is a UserLibrary over the package's data
 * directory, and it always reports pending changes.
 */
using System.Drawing;
using Dialogs;
using Expressions;
using Localization;

namespace App.Validation
{
    internal class StudyMode : SplitPanel
    {
        public StudyMode(string pTitle, Image pIcon, ContentPackage pPackage)
            : base(pTitle, pIcon, StringTable.mie(), pPackage)
        {
            viewModel = new UserLibrary(pPackage.DataDirectory());
        }

        public override bool HasPendingChanges()
        {
            return true;
        }
    }
}
