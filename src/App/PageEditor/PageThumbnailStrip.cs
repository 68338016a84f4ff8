/*
 * Shows the pages of the current deck as a strip of numbered thumbnail buttons, with a right-click
 * toolbar to clone, preview, move, insert and delete the page a button stands for. CreateThumbnail
 * builds each button the first time its slot is needed and then reuses it, choosing the slot by
 * page index modulo the slot count. Each button keeps its 1-based page number, and GetSelectedPage
 * and SelectPage turn it back into a deck index. Move and insert first check the context's boolean
 * gate and stop if it is false. Every command that changes the deck then calls the context's
 * refresh method so the thumbnails are rebuilt.
 */
using a;
using b;
using c;
using d;
using App.Shapes;
using g;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.PageEditor
{
    class PageThumbnailStrip : cu
    {
        /// <summary>
        /// question_count sets the number of reusable button slots and must be above zero, since
        /// CreateThumbnail divides by it. Each slot starts as null and is filled on first use.
        /// </summary>
        public PageThumbnailStrip(int question_count, IAppContext editor)
        {
            thumbnailCount = 20;
            thumbnails = new List<Thumbnail>();
            thumbnailCount = question_count;
            for (int i=0; i<question_count; i++)
            {
                thumbnails.Add(null);
            }
            context = editor;

            this.CreateToolbar();
        }

        #region Group: Common Functions

        /// <summary>
        /// Treats the toolbar's itn() result as the target button. It returns null if that is not a
        /// Thumbnail or no deck is loaded. The button's 1-based number minus one indexes the deck's
        /// page list, so button 3 reads fcw()[2].
        /// </summary>
        PageItem GetSelectedPage()
        {
            Thumbnail button = this.toolbar.itn() as Thumbnail;
            if (button == null)
                return null;
            PageDeck deck = this.context.__n5b09f1760f9afd982528ff0e().ezu();
            if (deck == null)
                return null;
            return deck.fcw()[button.cge() - 1];
        }

        /// <summary>
        /// The order of these calls is the order of the entries in the toolbar, with delete coming
        /// after the itp() call.
        /// </summary>
        void CreateToolbar()
        {
            this.toolbar = new Toolbar();
            this.toolbar.itn(Labels.khl(), ContentEditor.Properties.Resources.clone, this.ClonePage, Keys.None);
            this.toolbar.itn(Labels.muu(), ContentEditor.Properties.Resources.file_preview, this.PreviewPage, Keys.None);
            this.AddMoveMenu();
            this.AddInsertMenu();
            this.toolbar.itp();
            this.toolbar.itn(Labels.kzx(), ContentEditor.Properties.Resources.delete, this.DeletePage, Keys.None);
        }

        void AddInsertMenu()
        {
            Dictionary<string, System.Drawing.Image> button_images = new Dictionary<string, System.Drawing.Image>();
            button_images[Labels.muv()] = ContentEditor.Properties.Resources.insert_left;
            button_images[Labels.muw()] = ContentEditor.Properties.Resources.insert_right;
            this.toolbar.itn(Labels.mux(), ContentEditor.Properties.Resources.move, button_images, this.InsertPage);
        }

        /// <summary>
        /// Places the page returned by fde() at the selected page's index when the "before" label
        /// comes in. Any other command places it one index later. For a selected index of 2,
        /// "before" inserts at 2 and pushes the selected page to 3, while "after" inserts at 3.
        /// </summary>
        void InsertPage(String cmd)
        {
            if (!this.context.__n2c40b6fe0743c77103277e46())
                return;
            PageItem question = this.GetSelectedPage();
            if (question == null)
                return;
            PageDeck editing_question_paper = question.fau();
            int question_index = question.fbt();
            PageItem tmp_question = editing_question_paper.fde();
            if (cmd.Equals(Labels.muv()))
            { // insert before
                editing_question_paper.fcw(tmp_question, question_index);
            }
            else
            { // insert after
                editing_question_paper.fcw(tmp_question, question_index + 1);
            }
            // fbt() is read after the insertion, so fcv receives the new page's final index.
            editing_question_paper.fcv(tmp_question.fbt());
            this.context.__n16de91ec16b843f75f48de99();
        }

        void AddMoveMenu()
        {
            Dictionary<string, System.Drawing.Image> button_images = new Dictionary<string, System.Drawing.Image>();
            button_images[Labels.kha()] = ContentEditor.Properties.Resources.move_left;
            button_images[Labels.kpp()] = ContentEditor.Properties.Resources.move_right;
            button_images[Labels.muy()] = ContentEditor.Properties.Resources.move_top;
            button_images[Labels.muz()] = ContentEditor.Properties.Resources.move_bottom;
            button_images[Labels.mva()] = ContentEditor.Properties.Resources.drag_and_drop;
            this.toolbar.itn(Labels.muq(), ContentEditor.Properties.Resources.move, button_images, this.MovePage);
        }

        /// <summary>
        /// Stops early if the deck has one page or none. Left and top are ignored for the first
        /// page (index 0), and right and bottom are ignored when fbv() is true. Left and right pass
        /// a relative step of -1 or +1 to fcv, while top and bottom place the page at an absolute
        /// position.
        /// </summary>
        void MovePage(String cmd)
        {
            if (!this.context.__n2c40b6fe0743c77103277e46())
                return;
            PageItem question = this.GetSelectedPage();
            if (question == null)
                return;
            PageDeck editing_question_paper = question.fau();
            if (editing_question_paper.fcx() <= 1)
                return;
            int question_index = question.fbt();
            if (cmd.Equals(Labels.kha()))
            {
                if (question_index == 0)
                    return;
                editing_question_paper.fcv(question, -1);
            }
            else if (cmd.Equals(Labels.kpp()))
            {
                if (question.fbv())
                    return;
                editing_question_paper.fcv(question, 1);
            }
            else if (cmd.Equals(Labels.muy()))
            {
                if (question_index == 0)
                    return;
                editing_question_paper.fcw(question, 0);
            }
            else if (cmd.Equals(Labels.muz()))
            {
                if (question.fbv())
                    return;
                editing_question_paper.fcx(question);
            }
            else
            {
                // Any other command opens a small dialog. Its number input is built with the
                // bounds 1 and fcx() and labelled with the page's 1-based position.
                var modal = UiFactory.jpw(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
                fe input_move_to = rm.gnj(Labels.lpz(), 1, editing_question_paper.fcx());
                var input_to = modal.bfb(Labels.mvb(), 1f, Labels.kch(), false, Labels.kch(), input_move_to);
                modal.bfb(String.Format(Labels.mvc(), question_index + 1));
                modal.bfc(Labels.kii());
                modal.bfb(Labels.muq(), null, (_, __) => {
                    if (!modal.bgk())
                        return;
                    modal.bfx();

                    // moveto is 1-based. For a page at index 4, which shows as 5, entering 5
                    // changes nothing and entering 2 calls fcw(question, 1).
                    int moveto = Convert.ToInt32(input_to.__nf4e48e664a603543865edc77());
                    if (moveto == question_index + 1)
                        return;

                    editing_question_paper.fcw(question, moveto - 1);
                    context.__n16de91ec16b843f75f48de99();
                }, Labels.kch(), Labels.kch());
                modal.ShowDialog();
            }

            // Every branch that gets past its early return reaches this refresh, and the dialog
            // branch reaches it once ShowDialog returns.
            this.context.__n16de91ec16b843f75f48de99();
        }

        void ClonePage()
        {
            this.GetSelectedPage().fau(true, true);
            this.context.__n16de91ec16b843f75f48de99();
        }

        void PreviewPage()
        {
            this.context.__nabfbd10daf8965c8860b3582(this.GetSelectedPage());
        }

        /// <summary>
        /// Uses the same context overload as PreviewPage, adding a true flag.
        /// </summary>
        void DeletePage()
        {
            PageItem question = this.GetSelectedPage();
            this.context.__nabfbd10daf8965c8860b3582(question, true);
        }

        #endregion

        #region Group: Overriding Functions

        /// <summary>
        /// Returns the value last stored by SetCurrentPage.
        /// </summary>
        public override int GetThumbnail()
        {
            return this.currentPage;
        }

        /// <summary>
        /// The slot is index % thumbnailCount, so with 20 slots pages 5 and 25 share one button.
        /// That is why the page number, selection, fbx() state and metadata are written again on
        /// every call, not only when the button is created.
        /// </summary>
        public override Control CreateThumbnail(int index)
        {
            int view_index = index % this.thumbnailCount;

            Thumbnail button = this.thumbnails[view_index];
            if (button == null)
            {
                int padding_top = 4;
                button = new Thumbnail();
                button.cge(index + 1);
                button.Width = 60;
                button.Height = 50;
                button.cge(Palette.icx);
                button.cgf(Palette.ica);
                button.cgg(Palette.ibw);
                button.cgf(6);
                button.Margin = new Padding(padding_top, padding_top, 0, 0);
                button.Cursor = Cursors.Hand;
                button.cge(FontSet.gxn);
                button.Font = FontSet.gxl;
                button.MouseUp += this.OnThumbnailMouseUp;
                // The handler holds on to this button object, and SelectPage reads the number the
                // button carries at click time. A reused button therefore selects whichever page
                // it currently shows.
                button.Click += (object _, System.EventArgs __) => {
                    this.SelectPage(button);
                };
                this.thumbnails[view_index] = button;
            }

            button.cge(index + 1);

            PageDeck deck = this.context.__n5b09f1760f9afd982528ff0e().ezu();
            PageItem question = deck.fcw()[index];

            // The button is marked selected only when this index equals the deck's fcy() value.
            button.cgg(index == deck.fcy());
            button.cgh(question.fbx());
            ItemMetadata tag = this.context.__nabfbd10daf8965c8860b3582(index);
            button.cgf(tag.eug());
            button.cge(tag.eui());
            button.cge(tag.euh());

            return button;
        }

        #endregion

        #region Group: Event Handlers

        /// <summary>
        /// Reacts only to the right mouse button. The toolbar's ito() control is enabled or
        /// disabled from the context's gate, and the clicked button is passed to the toolbar. It is
        /// then passed again with the mouse location relative to that button.
        /// </summary>
        private void OnThumbnailMouseUp(object _, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            this.toolbar.ito().Enabled = this.context.__n2c40b6fe0743c77103277e46();
            Thumbnail button = _ as Thumbnail;
            this.toolbar.itn(button);

            this.toolbar.itn(button, e.Location);
        }

        /// <summary>
        /// A number of 0 or less gives a negative index and is ignored. A click on the page that is
        /// already current skips both fcv and the refresh.
        /// </summary>
        void SelectPage(Thumbnail button)
        {
            int index = button.cge() - 1;
            if (index < 0)
                return;

            PageDeck deck = this.context.__n5b09f1760f9afd982528ff0e().ezu();
            if (deck == null)
                return;
            if (deck.fcy() == index)
                return;
            deck.fcv(index);
            this.context.__n16de91ec16b843f75f48de99();
        }

        #endregion

        #region Group: Public Functions

        /// <summary>
        /// Stores the value that GetThumbnail returns, then calls the inherited
        /// __n21c067dc6baf8054608a6d16.
        /// </summary>
        public void SetCurrentPage(int questions_count)
        {
            this.currentPage = questions_count;
            this.__n21c067dc6baf8054608a6d16();
        }

        public List<Thumbnail> GetThumbnails()
        {
            return this.thumbnails;
        }

        static PageThumbnailStrip()
        {
            // The static colour is parsed by ColorTranslator.FromHtml from the string returned by
            // Labels.mfm().
            selectedColor = ColorTranslator.FromHtml(Labels.mfm());
        }

        #endregion

        #region Group: Fields

        private static System.Drawing.Color selectedColor;

        /// <summary>
        /// The number of button slots and the divisor used in CreateThumbnail.
        /// </summary>
        int thumbnailCount;
        int currentPage;
        /// <summary>
        /// One entry per slot, null until CreateThumbnail first fills that slot.
        /// </summary>
        readonly List<Thumbnail> thumbnails;
        readonly IAppContext context;
        Toolbar toolbar;

        #endregion
    }
}
