/*
 * Wraps a QuickView with its default page size of 50 and passes its control and resize calls
 * straight through.
 */
using System.Windows.Forms;
using Editor;

namespace Expressions {
	class QuickViewHost : ViewBase {
		private IWorkspaceView owner;
		private QuickView panel;
		
		public QuickViewHost (IWorkspaceView owner) {
			this.owner = owner;
			init_panel ();
		}
		
		private void init_panel () {
			panel = new QuickView (owner);
		}
		
		public Control GetControl () {
			return panel.GetControl ();
		}
		
		public void ResizeLayout (int width, int height) {
			panel.ResizeLayout (width, height);
		}
	}
}
