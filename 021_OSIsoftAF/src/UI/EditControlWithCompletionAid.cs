/*
 * Combines a text box and a help button into one edit control whose height always equals the text
 * box's. Keys drive its events: Escape can raise Canceled, and Enter can raise Accepted. Tab moves
 * from the text box to the button and raises Accepted as focus leaves, and F2 or the button opens
 * the help context menu. An Editing flag is set by any key typed in the text box. It is cleared by
 * a cancel, by an Accepted event a handler accepts, by validation that is not cancelled, and
 * whenever the control becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    internal class EditControlWithCompletionAid : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Both flags are false by default, so Escape and Enter go to normal dialog-key handling
        /// until a caller opts in.
        /// </summary>
        private bool bUseEscapeAsCancel;
        private bool bUseReturnAsAccept;
        /// <summary>
        /// Set by a key-down in the text box and cleared on every focus change and after each
        /// key-up, so F2 opens the menu only when its key-down also landed in the text box.
        /// </summary>
        private bool bTextBoxHadAKeyDown;
        private bool mbEditing;
        /// <summary>
        /// True while Accepted handlers run. OnValidating returns early then, so validation raised
        /// by a handler moving focus is ignored.
        /// </summary>
        private bool mbInAcceptedEvent;
        private _evwcaTextBox textBox;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.ComponentModel.IContainer components;

        public delegate void CancelEventHandler(object sender);
        public event CancelEventHandler Canceled;

        public delegate void AcceptedEventHandler(object sender, AcceptedEventArgs e);
        public event AcceptedEventHandler Accepted;

        /// <summary>
        /// Focus changes of either child are reported as focus changes of this control.
        /// </summary>
        public EditControlWithCompletionAid()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            textBox.GotFocus += child_GotFocus;
            btnHelp.GotFocus += child_GotFocus;
            textBox.LostFocus += child_LostFocus;
            btnHelp.LostFocus += child_LostFocus;
        }

        public void SelectAll()
        {
            textBox.SelectAll();
        }

        void child_GotFocus(Object sender, EventArgs e)
        {
            base.OnGotFocus(e);
            bTextBoxHadAKeyDown = false;
        }

        /// <summary>
        /// Runs for both children, so TextBoxLostFocus is also raised when the help button loses
        /// focus, including when focus only moves between the two children.
        /// </summary>
        void child_LostFocus(Object sender, EventArgs e)
        {
            EventHandler eh;
            base.OnLostFocus(e);   
            bTextBoxHadAKeyDown = false;
            eh = this.TextBoxLostFocus;
            if (eh != null)
                eh(this, e);
        }
        public event EventHandler TextBoxLostFocus;

        public bool UseEscapeAsCancel
        {
            get { return bUseEscapeAsCancel; }
            set { bUseEscapeAsCancel = value; }
        }

        public bool UseReturnAsAccept
        {
            get { return bUseReturnAsAccept; }
            set { bUseReturnAsAccept = value; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditControlWithCompletionAid));
            this.textBox = new _evwcaTextBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.SuspendLayout();
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox.Name = "textBox";
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyUp);
            this.textBox.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // btnHelp
            // 
            this.btnHelp.CausesValidation = false;
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ImageList = this.imageList;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            // 
            // EditControlWithCompletionAid
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.textBox);
            this.Name = "EditControlWithCompletionAid";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Opens the menu at the button's top-right corner.
        /// </summary>
        void btnHelp_Click(object sender, EventArgs e)
        {
            contextMenu.Show(btnHelp, new Point(btnHelp.Size.Width, 0));
        }

        public bool Editing
        {
            get { return mbEditing; }
            set { mbEditing = value; }
        }

        /// <summary>
        /// Becoming visible resets Editing; hiding leaves it as it is.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
                this.Editing = false;
            base.OnVisibleChanged(e);   
        }

        protected override Size DefaultSize
        {
            get
            {
                Size def = base.DefaultSize;
                if (textBox != null)
                {
                    def.Height = textBox.Height;
                }
                return def;
            }
        }

        /// <summary>
        /// Any requested height is replaced by the text box height. For example, SetBounds with
        /// height 50 over a 20-pixel text box gives 20.
        /// </summary>
        protected override void SetBoundsCore(int x, int y,
            int width, int height, BoundsSpecified specified)
        {
            // height != heigth of textBox => height = heigth of textBox
            if (height != textBox.Height) height = textBox.Height;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        public void Cut()
        {
            textBox.Cut();
        }

        public void TextFocus()
        {
            if (textBox != null)
                textBox.Focus();
        }

        /// <summary>
        /// The getter reads only the text box, while the setter also stores the value on the base
        /// control.
        /// </summary>
        public override string Text
        {
            get
            {
                if (textBox != null)
                    return textBox.Text;
                else
                    return String.Empty;
            }
            set
            {
                if (textBox != null)
                    textBox.Text = value;
                base.Text = value;
            }
        }

        public String SelectedText
        {
            get
            {
                if (textBox != null)
                    return textBox.SelectedText;
                else
                    return String.Empty;
            }
            set
            {
                if (textBox != null)
                {
                    if (textBox.SelectionLength < 0)			// Workaround.Net WinForms bug
                        textBox.SelectionLength = 0;
                    textBox.SelectedText = value;
                }
            }
        }

        public int SelectionStart
        {
            get
            {
                if (textBox != null)
                    return textBox.SelectionStart;
                else
                    return 0;
            }
            set
            {
                if (textBox != null)
                    textBox.SelectionStart = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                if (textBox != null)
                    return textBox.SelectionLength;
                else
                    return 0;
            }
            set
            {
                if (textBox != null)
                    textBox.SelectionLength = value;
            }
        }
        public System.Windows.Forms.ContextMenu HelpMenu
        {
            get {  return contextMenu; }
        }
        /// <summary>
        /// Replaces the current selection, or inserts at the caret when nothing is selected.
        /// </summary>
        public void InsertText(string text)
        {
            textBox.SelectedText = text;
        }

        /// <summary>
        /// Every key-down counts as editing, even navigation keys. F2 is marked handled so the text
        /// box does not act on it.
        /// </summary>
        void textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.Editing = true;
            bTextBoxHadAKeyDown = true;
            e.Handled = (e.KeyCode == kPopUpMenuKey);
        }

        /// <summary>
        /// The finally block clears the key-down flag on every key-up, including the early return.
        /// F2 opens the menu centred below the text box.
        /// </summary>
        void textBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (!bTextBoxHadAKeyDown)
                    return;

                if (e.KeyCode == kPopUpMenuKey)
                {
                    e.Handled = true;
                    contextMenu.Show(textBox, new Point(textBox.Size.Width / 2, textBox.Size.Height));
                }
            }
            finally
            {
                bTextBoxHadAKeyDown = false;
            }
        }

        /// <summary>
        /// F2 opens the help menu from the keyboard.
        /// </summary>
        const System.Windows.Forms.Keys kPopUpMenuKey = System.Windows.Forms.Keys.F2;

        protected bool InAcceptedEvent
        {
            get { return mbInAcceptedEvent; }
            set { mbInAcceptedEvent = value; }
        }

        /// <summary>
        /// Editing is cleared before subscribers run, so handlers see the edit as finished.
        /// </summary>
        protected virtual void OnCanceled()
        {
            this.Editing = false;
            if (this.Canceled != null)
                this.Canceled(this);
        }

        /// <summary>
        /// With no subscribers nothing happens and Editing stays set. Editing ends only when a
        /// handler sets e.Accepted to true. InAcceptedEvent is reset in the finally block even if a
        /// handler throws.
        /// </summary>
        protected virtual void OnAccepted(AcceptedEventArgs e)
        {
            if (this.Accepted != null)
            {
                try
                {
                    InAcceptedEvent = true;
                    this.Accepted(this, e);
                    if (e == null || e.Accepted)
                        this.Editing = false;
                }
                finally
                {
                    InAcceptedEvent = false;
                }
            }
        }

        /// <summary>
        /// Enter raises Accepted with Tabbing false and consumes the key. Tab from the text box
        /// only moves focus to the help button; otherwise Tab raises Accepted with Tabbing true and
        /// lets base processing move focus out of the control. Shift+Tab mirrors this: from the
        /// button it returns to the text box, otherwise it raises Accepted and lets focus move
        /// backward.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys kqy = keyData;
            switch (kqy)
            {
                case Keys.Escape:
                    if (UseEscapeAsCancel)
                    {
                        OnCanceled();
                        this.Editing = false;
                        return true;
                    }
                    break;

                case Keys.Enter:
                    if (UseReturnAsAccept)
                    {
                        AcceptedEventArgs e = new AcceptedEventArgs(textBox.Text);
                        OnAccepted(e);
                        return true;
                    }
                    break;

                case Keys.Tab:
                    bool processed = false;

                    if (textBox.Focused)
                    {
                        btnHelp.Focus();
                        processed = true;
                    }
                    
                    if (processed)
                        return true;

                    AcceptedEventArgs ev = new AcceptedEventArgs(textBox.Text, true);
                    OnAccepted(ev);
                    break;

                case (Keys.Shift | Keys.Tab):
                    bool shitTabProcessed = false;

                    if (btnHelp.Focused)
                    {
                        textBox.Focus();
                        shitTabProcessed = true;
                    }

                    if (shitTabProcessed)
                        return true;

                    AcceptedEventArgs shifitTabEv = new AcceptedEventArgs(textBox.Text, true);
                    OnAccepted(shifitTabEv);
                    break;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// This control's Validating subscribers run only while Editing is set. Editing is then
        /// cleared unless a subscriber cancelled.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            if (this.InAcceptedEvent)
                return;

            if (this.Editing)
                base.OnValidating(e);

            if (e == null || !e.Cancel)
                this.Editing = false;
        }

        /// <summary>
        /// The text box's own arguments are passed on, so a cancel set by this control's
        /// subscribers also cancels the text box's validation and keeps focus in it.
        /// </summary>
        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnValidating(e);
        }
    }
}
