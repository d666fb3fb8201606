/*
 * Defines WinForms controls, all nested in FASTCustomControls, that add designer-visible options
 * and their own painting to standard controls, plus DataGridView column, cell and editing-control
 * types for editing dates and whole numbers. Several click handlers share one pattern: unless the
 * control's silent flag is set, they call FASTGlobals.Click.Play, show a wait cursor during a
 * blocking 100 ms sleep, write the control's Name through FASTGlobals.FASTTrace when its
 * WriteTraceFile flag is set, and then call the base handler so the normal event still fires. For
 * grid editing, a column hands the grid a cell template. The grid clones that template for each
 * row and creates the editor named by the cell's EditType. The cell's InitializeEditingControl
 * then loads the cell value into that editor, and the editor's OnValueChanged marks the cell
 * dirty.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Holds no members of its own; each control is referred to as FASTCustomControls plus the
    /// nested class name.
    /// </summary>
    public class FASTCustomControls
    {
        /// <summary>
        /// Panel that lets whatever lies behind it show through and then paints its BackColor over
        /// that at the chosen opacity.
        /// </summary>
        public class OpacityPanel : Panel
        {
            /// <summary>
            /// Extended window style bit, ORed into CreateParams below.
            /// </summary>
            const int WS_EX_TRANSPARENT = 0x00000020;

            /// <summary>
            /// Opacity as a percentage from 0 to 100; the default of 50 covers the background about
            /// halfway.
            /// </summary>
            int _opacity = 50;

            public OpacityPanel()
            {
                // Opaque stops the base class from painting a solid background first, so the
                // translucent fill in OnPaint is the only fill; without it the panel would look
                // solid whatever Opacity holds.
                SetStyle(ControlStyles.Opaque, true);
            }

            [DefaultValue(50)]
            public int Opacity
            {
                get { return _opacity; }
                set
                {
                    // Values outside 0..100 throw and leave the old opacity in place. The setter
                    // does not invalidate, so a new value shows at the next repaint.
                    if (value < 0 || value > 100)
                        throw new ArgumentException("value must be between 0 and 100");
                    _opacity = value;
                }
            }
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    // WS_EX_TRANSPARENT makes Windows paint sibling windows beneath this one
                    // before it, so they stay visible wherever the fill below is translucent.
                    cp.ExStyle |= WS_EX_TRANSPARENT;
                    return cp;
                }
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                // The percentage becomes an alpha byte by integer math: 50 gives 50*255/100 =
                // 12750/100 = 127, 100 gives 255 (solid), and 0 gives 0, so nothing visible is
                // drawn.
                using (var backBrush = new SolidBrush(Color.FromArgb((_opacity * 255 / 100), BackColor)))
                {
                    e.Graphics.FillRectangle(backBrush, this.ClientRectangle);
                }
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Button with an optional silent click, a tooltip, and text that it draws itself whenever
        /// it is disabled or CustomTextRendering is set.
        /// </summary>
        public class FASTPSButton : Button
        {
            public FASTPSButton()
            {

            }
            /// <summary>
            /// Last non-empty Text seen in a run-time paint. It is the text drawn by hand and the
            /// text restored when normal rendering resumes.
            /// </summary>
            private string _textBackup = "";

            private string _tooltip;

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Silent Click"), Category("FAST")]
            public bool SilentClick { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    // A null or empty value is only stored: no ToolTip is registered, and a tip
                    // registered by an earlier assignment stays in place.
                    if (_tooltip != null && _tooltip != "")
                    {
                        // Each non-empty assignment creates another ToolTip and binds it to this
                        // button.
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }

            private bool _customTextRendering = false;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("CustomTextRendering"), Category("FAST")]
            [DefaultValue("False")]
            public bool CustomTextRendering
            {
                get { return _customTextRendering; }
                set
                {
                    _customTextRendering = value;
                }                
            }

            protected override void OnClick(EventArgs eventargs)
            {
                if (SilentClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    // The sleep runs on the UI thread, so the whole window pauses for 100 ms with
                    // the wait cursor set before the Click event is raised.
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }

                if (FASTGlobals.FASTTrace.WriteTraceFile)
                    FASTGlobals.FASTTrace.Trace(this.Name);
                // Called last, so Click handlers run after the sound and trace calls.
                base.OnClick(eventargs);
            }
            protected override void OnPaint(PaintEventArgs pevent)
            {                
                // In the designer the custom path is skipped, so the designer shows the base
                // painting with the real Text.
                if (this.DesignMode == false)
                {
                    // The real text is captured at each runtime paint where Text is not blank,
                    // because Text is blanked for custom rendering below.
                    if (this.Text != "")
                        _textBackup = this.Text;

                    // When disabled or custom-rendered, Text is blanked so the base paint draws
                    // only the button face and the colour picked below is the only text shown. In
                    // the other branch Text is set back from _textBackup, so a Text set to empty
                    // at run time returns to its last non-empty value.
                    if (this.Enabled == false || _customTextRendering == true) //render the text ourselves
                    {
                        this.Text = "";
                    }
                    else
                        this.Text = _textBackup;

                    // The base face is drawn before the hand-drawn text, so the text ends up on
                    // top of it.
                    base.OnPaint(pevent);

                    if (this.Enabled == false || _customTextRendering == true) //render the text ourselves
                    {
                        // The measured size is used only for vertical centring; the horizontal
                        // position is fixed 5 px from the left edge.
                        Size fontSize = TextRenderer.MeasureText(_textBackup, this.Font);
                        float x = (5);
                        // Centres the text and raises it by 1 px. For example, a 30 px button with
                        // a 15 px font height gives (30 - 15) / 2 - 1 = 6.5.
                        float y = (((float)Height - (float)fontSize.Height) / 2) - 1;
                        // The brush colour comes from FASTGlobals: ButtonEnabledForeColor when
                        // enabled, ButtonDisabledForeColor otherwise.
                        pevent.Graphics.DrawString(_textBackup,
                                                        this.Font,
                                                        this.Enabled ?
                                                                    new SolidBrush(FASTGlobals.ButtonEnabledForeColor) :
                                                                    new SolidBrush(FASTGlobals.ButtonDisabledForeColor),
                                                        x, y);
                    }
                }
                else
                    base.OnPaint(pevent);
            }
            protected override void OnMouseHover(EventArgs eventargs)
            {
                // The hand cursor is set on hover and stays set as the control's Cursor.
                this.Cursor = Cursors.Hand;
                base.OnMouseHover(eventargs);
            }
        }

        /// <summary>
        /// NumericUpDown whose only addition is the tooltip property.
        /// </summary>
        public class FASTNumericUpDown : System.Windows.Forms.NumericUpDown
        {
            private string _tooltip;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    if (_tooltip != null && _tooltip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }
        }

        /// <summary>
        /// PictureBox that uses the shared click pattern and, unless silent, outlines itself and
        /// shows a hand cursor while hovered.
        /// </summary>
        public class FASTPSPictureBox : PictureBox
        {
            public FASTPSPictureBox()
            {
                // Double buffering and painting only in WM_PAINT cut flicker when the image is
                // redrawn.
                this.DoubleBuffered = true;
                this.SetStyle(ControlStyles.AllPaintingInWmPaint |
                  ControlStyles.OptimizedDoubleBuffer, true);
                // Reapplies the style bits set above to the control.
                this.UpdateStyles();
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Silent Click"), Category("FAST")]
            public bool SilentClick { get; set; }

            private string _tooltip;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    if (_tooltip != null && _tooltip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }

            protected override void OnClick(EventArgs eventargs)
            {
                if (SilentClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }

                if (FASTGlobals.FASTTrace.WriteTraceFile)
                    FASTGlobals.FASTTrace.Trace(this.Name);
                base.OnClick(eventargs);
            }
            /// <summary>
            /// Hover and leave form a pair: hover adds a single border and a hand cursor, and leave
            /// removes both. Both are skipped when SilentClick is set.
            /// </summary>
            protected override void OnMouseHover(EventArgs eventargs)
            {
                if (SilentClick == false)
                {
                    this.BorderStyle = BorderStyle.FixedSingle;
                    this.Cursor = Cursors.Hand;
                }

                base.OnMouseHover(eventargs);
            }
            protected override void OnMouseLeave(EventArgs eventargs)
            {
                if (SilentClick == false)
                {
                    this.BorderStyle = BorderStyle.None;
                    this.Cursor = Cursors.Default;
                }

                base.OnMouseLeave(eventargs);
            }

            /// <summary>
            /// Calls OnClick directly, so code can trigger the same sound, trace and Click event as
            /// a user click without any mouse event.
            /// </summary>
            public void PerformClick()
            {
                OnClick(new EventArgs());
            }
        }

        /// <summary>
        /// ToolStripButton that always calls the click sound and optional trace; it has no silent
        /// flag.
        /// </summary>
        public class ToolStripButtonWithClickSound : ToolStripButton
        {
            protected override void OnClick(EventArgs eventargs)
            {
                FASTGlobals.Click.Play();
                if (FASTGlobals.FASTTrace.WriteTraceFile)
                    FASTGlobals.FASTTrace.Trace(this.Name);
                base.OnClick(eventargs);
            }
        }

        /// <summary>
        /// ListBox that keeps its vertical scroll bar from being laid out, while the list itself
        /// can still scroll.
        /// </summary>
        public class ListBoxWithoutScrollBar : ListBox
        {
            protected override void WndProc(ref Message m)
            {
                // WM_NCCALCSIZE is the Win32 message that asks a window to size its non-client
                // area, where scroll bars are placed.
                const int WM_NCCALCSIZE = 0x83;

                switch (m.Msg)
                {
                    case WM_NCCALCSIZE:
                        {
                            //Remove scroll bar:
                            int currentStyle = FASTGlobals.GetWindowLongA(this.Handle, FASTGlobals.GWL_STYLE);
                            // WS_VSCROLL is cleared before the base handler runs, so that
                            // calculation leaves no room for the bar. The style is written back
                            // only when the bit is set, so later messages leave it untouched.
                            if ((currentStyle & FASTGlobals.WS_VSCROLL) == FASTGlobals.WS_VSCROLL)
                                FASTGlobals.SetWindowLong(this.Handle, FASTGlobals.GWL_STYLE, (currentStyle & ~FASTGlobals.WS_VSCROLL));

                            base.WndProc(ref m);
                            return;
                        }

                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
        }

        /// <summary>
        /// ComboBox that draws its own items in a small font with a settable text colour.
        /// </summary>
        public class FASTComboBox : System.Windows.Forms.ComboBox
        {
            public FASTComboBox() : base()
            {
                // OwnerDrawFixed sends every item through DrawItem at a fixed item height.
                this.DrawMode = DrawMode.OwnerDrawFixed;
                this.DrawItem += new DrawItemEventHandler(ComboBoxEx_DrawItem);
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Custom Forecolor"), Category("FAST")]
            public Color CustomForeColor { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Dropdown Border Color"), Category("FAST")]
            public Color DropDownBorderColor { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Dropdown Back Color"), Category("FAST")]
            public Color DropDownBackColor { get; set; }           

            private void ComboBoxEx_DrawItem(object sender, DrawItemEventArgs e)
            {
                // Index is negative when there is no item behind the area being drawn, for example
                // the edit portion with nothing selected. Nothing is painted in that case.
                if (e.Index < 0)
                    return;

                // The highlight background is drawn for items that are focused, selected or hot-lit.
                // Other items are filled with the plain back colour, which erases a stale highlight.
                if (!((e.State & DrawItemState.Focus) != DrawItemState.Focus && (e.State & DrawItemState.Selected) != DrawItemState.Selected) || (e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
                    e.DrawBackground();
                else
                    using (var backBrush = new SolidBrush(e.BackColor))
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                
                // The font is always 7 pt in the control's font family, whatever Font.Size holds.
                Font font = new Font(Font.FontFamily, 7f);
                // Text uses CustomForeColor, not ForeColor. Its default is Color.Empty, whose
                // alpha is zero, so the property must be set for item text to be seen.
                e.Graphics.DrawString(Items[e.Index].ToString(), font, new SolidBrush(CustomForeColor), new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));               

                // The focus rectangle is drawn only when the item has focus, after the text so it
                // frames it.
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
                    e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// TextBox with a tooltip that is registered when it is set and again on each hover.
        /// </summary>
        public class FASTTextBox : System.Windows.Forms.TextBox
        {
            private string _tooltip;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    if (_tooltip != null && _tooltip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }

            protected override void OnEnter(EventArgs eventargs)
            {
                base.OnEnter(eventargs);
            }

            /// <summary>
            /// One ToolTip, created on the first hover with a non-empty text and then reused on
            /// every later hover.
            /// </summary>
            private ToolTip _hoverTip;

            protected override void OnMouseHover(EventArgs eventargs)
            {
                // The text is re-registered on each hover, so the tip always shows the current
                // _tooltip.
                if (_tooltip != null && _tooltip != "")
                {
                    ToolTip tt = _hoverTip ?? (_hoverTip = new ToolTip());
                    tt.ShowAlways = true;
                    tt.SetToolTip(this, _tooltip);
                }

                base.OnMouseHover(eventargs);
            }
        }

        /// <summary>
        /// CheckBox with a tooltip, a silent click option, and its own disabled painting.
        /// </summary>
        public class FASTCheckBox : System.Windows.Forms.CheckBox
        {
            private string _tooltip;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    if (_tooltip != null && _tooltip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Silent Click"), Category("FAST")]
            public bool SilentClick { get; set; }

            protected override void OnEnter(EventArgs eventargs)
            {
                base.OnEnter(eventargs);                
            }
            protected override void OnMouseHover(EventArgs eventargs)
            {
                if (_tooltip != null && _tooltip != "")
                {
                    ToolTip tt = _hoverTip ?? (_hoverTip = new ToolTip());
                    tt.ShowAlways = true;
                    tt.SetToolTip(this, _tooltip);
                }

                base.OnMouseHover(eventargs);
            }
            private ToolTip _hoverTip;
            protected override void OnPaint(PaintEventArgs e)
            {
                // When disabled, only the Text is drawn, in black, across the whole client area.
                // The base is not called, so no check glyph appears and Paint handlers do not run.
                if (!Enabled)
                {
                    using (Brush brush = new SolidBrush(System.Drawing.Color.Black))
                    {
                        e.Graphics.DrawString(Text, Font, brush, ClientRectangle);
                    }
                }
                else
                {
                    base.OnPaint(e);
                }
            }
            /// <summary>
            /// Uses the sound and wait-cursor part of the shared pattern but writes no trace.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                if (SilentClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }
                // A click is passed on through the base OnClick, so the check state toggles and
                // the Click event is raised.
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Label with a tooltip, optional click effects, and the same black disabled text as
        /// FASTCheckBox.
        /// </summary>
        public class FASTLabel : Label
        {
            private string _tooltip;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    if (_tooltip != null && _tooltip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }

            /// <summary>
            /// When false, a double click runs the sound and 100 ms wait-cursor pause before the
            /// base handler.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Effects on double click"), Category("FAST")]
            public bool SilentOnDoubleClick { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Effects on click"), Category("FAST")]
            [DefaultValue("True")]
            public bool SilentOnClick { get; set; }

            protected override void OnEnter(EventArgs eventargs)
            {
                base.OnEnter(eventargs);
            }
            private ToolTip _hoverTip;
            protected override void OnMouseHover(EventArgs eventargs)
            {
                if (_tooltip != null && _tooltip != "")
                {
                    ToolTip tt = _hoverTip ?? (_hoverTip = new ToolTip());
                    tt.ShowAlways = true;
                    tt.SetToolTip(this, _tooltip);
                }

                base.OnMouseHover(eventargs);
            }
            /// <summary>
            /// Same disabled painting as FASTCheckBox: black text over the client area, with no
            /// base paint and no Paint event.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                if (!Enabled)
                {
                    using (Brush brush = new SolidBrush(System.Drawing.Color.Black))
                    {
                        e.Graphics.DrawString(Text, Font, brush, ClientRectangle);
                    }
                }
                else
                {
                    base.OnPaint(e);
                }
            }
            protected override void OnDoubleClick(EventArgs e)
            {
                if (SilentOnDoubleClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }
                base.OnDoubleClick(e);
            }
            protected override void OnClick(EventArgs e)
            {
                if (SilentOnDoubleClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }
                base.OnClick(e);
            }
        }

        /// <summary>
        /// PropertyGrid that repaints at once whenever its selected objects change.
        /// </summary>
        public class FASTPropertyGrid : PropertyGrid
        {
            protected override void OnSelectedObjectsChanged(EventArgs e)
            {
                base.OnSelectedObjectsChanged(e);
                // Refresh runs after the base handler has taken in the new selection, so the
                // repaint shows the new objects' values.
                this.Refresh();
            }
        }

        /// <summary>
        /// System renderer with the tool strip border turned off.
        /// </summary>
        public class FASTToolStripSystemRenderer : ToolStripSystemRenderer
        {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                //no-op to get rid of border
            }
        }

        /// <summary>
        /// DateTimePicker that paints its own background, text and drop-down button, so it can use
        /// a back colour and a separate colour when disabled.
        /// </summary>
        public class FASTDateTimePicker : DateTimePicker
        {
            public FASTDateTimePicker()
            {
                // UserPaint makes WinForms route painting through OnPaint below.
                this.SetStyle(ControlStyles.UserPaint, true);
            }
            /// <summary>
            /// Re-exposes BackColor in the property window; get and set pass straight through to
            /// the base.
            /// </summary>
            [Browsable(true)]
            public override Color BackColor
            {
                get { return base.BackColor; }
                set { base.BackColor = value; }
            }
            /// <summary>
            /// Fill colour used while Enabled is false; it defaults to Color.Empty.
            /// </summary>
            [Category("Appearance")]
            [Description("The background color of the component when disabled")]
            [Browsable(true)]
            public Color BackDisabledColor { get; set; }

            protected override void OnPaint(PaintEventArgs e)
            {
                // Drawing goes to a Graphics made by CreateGraphics rather than e.Graphics; it is
                // disposed at the end of the method.
                Graphics graphics = this.CreateGraphics();

                // The drop-down button is fixed at 17 by 16 px at the right edge; a 120 px wide
                // control puts it at x = 103.
                Rectangle dropDownRectangle = new Rectangle(ClientRectangle.Width - 17, 0, 17, 16);

                Brush backBrush;

                System.Windows.Forms.VisualStyles.ComboBoxState state;
                if (Enabled)
                {
                    backBrush = new SolidBrush(BackColor);
                    state = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                }
                else
                {
                    backBrush = new SolidBrush(BackDisabledColor);
                    state = System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
                }

                graphics.FillRectangle(backBrush, 0, 0, ClientRectangle.Width, ClientRectangle.Height);  // Draws datetimepicker background

                // Text is always black at (0, 2), whatever ForeColor holds.
                graphics.DrawString(Text, Font, System.Drawing.Brushes.Black, 0, 2); // Draws datetimepicker text
                ComboBoxRenderer.DrawDropDownButton(graphics, dropDownRectangle, state); // Draws dropdown button
                graphics.Dispose();
                backBrush.Dispose();

                // The base call comes last, so Paint handlers run after the custom drawing.
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// GroupBox with a tooltip, a double-click pattern, and an optional border colour with a
        /// caption it draws itself.
        /// </summary>
        public class FASTGroupBox : GroupBox
        {
            private string _toolTip;

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Silent Click"), Category("FAST")]
            public bool SilentClick { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _toolTip; }
                set
                {
                    _toolTip = value;

                    if (_toolTip != null && _toolTip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _toolTip);
                    }
                }
            }

            /// <summary>
            /// The sentinel (-999, -999) with zero size means no caption position has been captured
            /// yet.
            /// </summary>
            private System.Drawing.Rectangle _originalLocation = new Rectangle(new Point(-999, -999), new Size(0, 0));

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("BorderColor"), Category("FAST")]
            public System.Drawing.Color BorderColor { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Allow changing border color"), Category("FAST")]
            public bool AllowChangeBorderColor { get; set; }

            protected override void OnDoubleClick(EventArgs eventargs)
            {
                if (SilentClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }

                if (FASTGlobals.FASTTrace.WriteTraceFile)
                    FASTGlobals.FASTTrace.Trace(this.Name);
                base.OnDoubleClick(eventargs);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                if (AllowChangeBorderColor)
                {
                    // The caption size sets both the border's top offset and the size of the
                    // caption box.
                    Size textSize = TextRenderer.MeasureText(this.Text, this.Font);
                    Rectangle borderRect = new Rectangle(new Point(0, 0), this.Size);
                    // The top edge is lowered by half the caption height so the line runs through
                    // the caption's middle. For example, a height of 15 gives 15/2 = 7, so Y
                    // becomes 7 and Height shrinks by 7.
                    borderRect.Y += textSize.Height / 2;
                    borderRect.Height -= textSize.Height / 2;

                    ControlPaint.DrawBorder(e.Graphics, borderRect, BorderColor, ButtonBorderStyle.Solid);
  
                    // The first paint's ClipRectangle is stored. Every later paint places the
                    // caption from that stored rectangle, not from its own clip area.
                    if (_originalLocation.X == -999 && _originalLocation.Y == -999 && _originalLocation.Width == 0 && _originalLocation.Height == 0)
                        _originalLocation = e.ClipRectangle;
                    Rectangle textRect = _originalLocation;
                    // The caption is inset 6 px from the stored left edge and sized exactly to the
                    // measured text.
                    textRect.X += 6;
                    textRect.Width = textSize.Width;
                    textRect.Height = textSize.Height;

                    // The caption box is filled with BackColor before the text is drawn, which
                    // hides the border line beneath it.
                    e.Graphics.FillRectangle(new SolidBrush(this.BackColor), textRect);

                    e.Graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), textRect);
                }
                else
                {                                        
                    // Without AllowChangeBorderColor, the standard border and caption are drawn,
                    // and BorderColor has no effect.
                    base.OnPaint(e);
                }
            }
        }

        /// <summary>
        /// ListBox whose double click follows the shared pattern.
        /// </summary>
        public class FASTListBox : ListBox
        {
            private string _tooltip;
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Silent Click"), Category("FAST")]
            public bool SilentClick { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Tooltip"), Category("FAST")]
            public string Tooltip
            {
                get { return _tooltip; }
                set
                {
                    _tooltip = value;

                    if (_tooltip != null && _tooltip != "")
                    {
                        ToolTip tt = new ToolTip();
                        tt.ShowAlways = true;
                        tt.SetToolTip(this, _tooltip);
                    }
                }
            }

            protected override void OnDoubleClick(EventArgs eventargs)
            {
                if (SilentClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }

                if (FASTGlobals.FASTTrace.WriteTraceFile)
                    FASTGlobals.FASTTrace.Trace(this.Name);
                base.OnDoubleClick(eventargs);
            }
        }

        /// <summary>
        /// DataGridView whose cell double click follows the shared pattern; clicks outside cells
        /// are not affected.
        /// </summary>
        public class FASTDataGridView : DataGridView
        {
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
            [Description("Silent Click"), Category("FAST")]
            public bool SilentClick { get; set; }

            protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
            {
                if (SilentClick == false)
                {
                    FASTGlobals.Click.Play();
                    this.Cursor = Cursors.WaitCursor;
                    System.Threading.Thread.Sleep(100);
                    this.Cursor = Cursors.Default;
                }

                if (FASTGlobals.FASTTrace.WriteTraceFile)
                    FASTGlobals.FASTTrace.Trace(this.Name);
                base.OnCellDoubleClick(e);
            }
        }

        public class CalendarColumn : DataGridViewColumn
        {
            /// <summary>
            /// A CalendarCell becomes the template that the grid clones for each row.
            /// </summary>
            public CalendarColumn() : base(new CalendarCell())
            {
            }
            public override DataGridViewCell CellTemplate
            {
                get
                {
                    return base.CellTemplate;
                }
                set
                {
                    // Ensure that the cell used for the template is a CalendarCell.
                    if (value != null && !value.GetType().IsAssignableFrom(typeof(CalendarCell)))
                    {
                        throw new InvalidCastException("Must be a CalendarCell");
                    }
                    base.CellTemplate = value;
                }
            }
        }

        /// <summary>
        /// Column for whole-number editing; its template comes from NumericUpDownCell's
        /// parameterless constructor, so it spans the full decimal range.
        /// </summary>
        public class NumericUpDownColumn : DataGridViewColumn
        {
            public NumericUpDownColumn() : base(new NumericUpDownCell())
            {
            }
            public override DataGridViewCell CellTemplate
            {
                get
                {
                    return base.CellTemplate;
                }
                set
                {
                    // Ensure that the cell used for the template is a NumericUpDownCell.
                    if (value != null && !value.GetType().IsAssignableFrom(typeof(NumericUpDownCell)))
                    {
                        throw new InvalidCastException("Must be a NumericUpDownCell");
                    }
                    base.CellTemplate = value;
                }
            }
        }

        /// <summary>
        /// Text cell that holds a DateTime and is edited with CalendarEditingControl.
        /// </summary>
        public class CalendarCell : DataGridViewTextBoxCell
        {
            // A row's cell is a clone of the column's; Mono's clone shares this cell's style, so one row's colour would be every row's.
            public override object Clone() { var c = (DataGridViewCell)base.Clone(); c.Style = new DataGridViewCellStyle(Style); return c; }

            public CalendarCell()
                : base()
            {
                // The display format applies when the value is shown in the cell, not inside the
                // editor.
                this.Style.Format = "yyyy-dd-MM HH:mm";
            }

            public override void InitializeEditingControl(int rowIndex, object
                initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
                // Set the value of the editing control to the current cell value.
                base.InitializeEditingControl(rowIndex, initialFormattedValue,
                    dataGridViewCellStyle);
                // EditingControl is an instance of EditType, so the cast only gives null if
                // EditType is overridden, or under Mono (below).
                CalendarEditingControl ctl =
                    DataGridView.EditingControl as CalendarEditingControl;
                // Mono's text box cell puts its own text box in for the picker: the value is edited there as text, in the form it parses back from.
                if (ctl == null) { DataGridView.EditingControl.Text = ((DateTime)(Value ?? DefaultNewRowValue)).ToString(); return; }
              
                // Use the default row value when Value property is null.
                if (this.Value == null)
                {
                    // A null Value falls back to DefaultNewRowValue, which is the current time at
                    // that moment.
                    ctl.Value = (DateTime)this.DefaultNewRowValue;
                }
                else
                {
                    ctl.Value = (DateTime)this.Value;
                }
            }

            public override Type EditType
            {
                get
                {
                    // Return the type of the editing control that CalendarCell uses.
                    return typeof(CalendarEditingControl);
                }
            }

            public override Type ValueType
            {
                get
                {
                    // Return the type of the value that CalendarCell contains.
                    return typeof(DateTime);
                }
            }

            /// <summary>
            /// Read afresh each time, so every new row and every null-valued edit gets the time of
            /// that read.
            /// </summary>
            public override object DefaultNewRowValue
            {
                get
                {
                    // Use the current date and time as the default value.
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Text cell that holds a decimal, is edited with NumericUpDownEditingControl, and carries
        /// its own Min and Max.
        /// </summary>
        public class NumericUpDownCell : DataGridViewTextBoxCell
        {
            // A row's cell is a clone of the column's; Mono's clone shares this cell's style, so one row's colour would be every row's.
            public override object Clone() { var c = (DataGridViewCell)base.Clone(); c.Style = new DataGridViewCellStyle(Style); return c; }

            public NumericUpDownCell()
                : base()
            {
                Min = decimal.MinValue;
                Max = decimal.MaxValue;
                // F0 shows no decimal places; a value of 3.7 displays as "4".
                this.Style.Format = "F0";
            }

            /// <summary>
            /// Builds a cell limited to a range, for use as a template in place of the full-range
            /// default.
            /// </summary>
            public NumericUpDownCell(decimal min, decimal max)
            {
                Min = min;
                Max = max;
                this.Style.Format = "F0";
            }

            /// <summary>
            /// Min and Max are copied into the editor each time editing starts. Values assigned
            /// directly to the cell are not checked against them.
            /// </summary>
            public decimal Min { get; set; }
            public decimal Max { get; set; }

            public override void InitializeEditingControl(int rowIndex, object
                initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
                // Set the value of the editing control to the current cell value.
                base.InitializeEditingControl(rowIndex, initialFormattedValue,
                    dataGridViewCellStyle);
                var ctl = DataGridView.EditingControl as NumericUpDownEditingControl;
                // Mono's text box cell puts its own text box in for the up-down control: the value is typed there as text.
                if (ctl == null) return;

                // Minimum has to be set before Maximum, and both before Value, because
                // NumericUpDown rejects a Value outside the range. If the cell was built with the
                // parameterless constructor, Min and Max span the whole decimal range.
                ctl.Minimum = Min;
                ctl.Maximum = Max;
                // Convert.ToDecimal(null) gives 0, so a null value, such as the null
                // DefaultNewRowValue, opens the editor at 0. A value outside Min..Max makes the
                // NumericUpDown Value setter throw ArgumentOutOfRangeException.
                ctl.Value = Convert.ToDecimal(this.Value);
            }

            public override Type EditType
            {
                get
                {
                    return typeof(NumericUpDownEditingControl);
                }
            }

            public override Type ValueType
            {
                get
                {
                    // Return the type of the value that NumericUpDownCell contains.
                    return typeof(decimal);
                }
            }

            public override object DefaultNewRowValue
            {
                get
                {
                    // New rows start with no value; InitializeEditingControl turns null into 0.
                    return null;
                }
            }
        }

        /// <summary>
        /// NumericUpDown hosted by the grid as the editor for NumericUpDownCell.
        /// </summary>
        public class NumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
        {
            public NumericUpDownEditingControl()
            {
                // The spin box shows and steps whole numbers only.
                DecimalPlaces = 0;
            }

            public DataGridView EditingControlDataGridView { get; set; }

            public object EditingControlFormattedValue
            {
                get
                {
                    // Formatted with F0, so 12 gives "12" and 12.6 gives "13".
                    return this.Value.ToString("F0");
                }
                set
                {
                    // The incoming object's text is parsed as a decimal in the current culture;
                    // text that is not a number throws FormatException.
                    this.Value = decimal.Parse(value.ToString());
                }
            }

            public int EditingControlRowIndex { get; set; }
            public bool EditingControlValueChanged { get; set; }
            public Cursor EditingPanelCursor
            {
                get
                {
                    return base.Cursor;
                }
            }

            public bool RepositionEditingControlOnValueChange
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Copies font and colours from the cell style so the editor matches the cell it
            /// covers.
            /// </summary>
            public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
            {
                this.Font = dataGridViewCellStyle.Font;
                this.ForeColor = dataGridViewCellStyle.ForeColor;
                this.BackColor = dataGridViewCellStyle.BackColor;
            }

            public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
            {
                // Returning false leaves every key to the grid, so the arrow keys move between
                // cells instead of stepping the value.
                return false;
            }

            public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
            {
                // This is the text the grid reads back on commit. Unlike the F0 getter it keeps
                // any fraction, so 5.50 gives "5.50".
                return this.Value.ToString();
            }

            public void PrepareEditingControlForEdit(bool selectAll)
            {
                
            }

            // Notify the DataGridView that the contents of the cell have changed.
            protected override void OnValueChanged(EventArgs eventargs)
            {
                // The flag and NotifyCurrentCellDirty tell the grid the cell has an uncommitted
                // edit. Both depend on the grid having set EditingControlDataGridView before any
                // value change.
                EditingControlValueChanged = true;
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
                    base.OnValueChanged(eventargs);
            }
        }

        /// <summary>
        /// DateTimePicker hosted as the editor for CalendarCell. It has no access modifier, so it
        /// is private to FASTCustomControls and is reached through CalendarCell.EditType.
        /// </summary>
        class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
        {
            public CalendarEditingControl()
            {
                // The picker shows only the time; the date part of Value is kept but cannot be
                // changed in this control.
                this.Format = DateTimePickerFormat.Time;
            }

            public object EditingControlFormattedValue
            {
                get
                {
                    // The value is written as text in the current culture, and the grid parses
                    // this text back into a DateTime on commit.
                    return this.Value.ToString();
                }
                set
                {
                    // Values that are not strings are ignored and leave Value unchanged.
                    if (value is String)
                    {
                        try
                        {
                            // This will throw an exception of the string is
                            // null, empty, or not in the format of a date.
                            this.Value = DateTime.Parse((String)value);
                        }
                        catch
                        {
                            // In the case of an exception, just use the default
                            // value so we're not left with a null value.
                            this.Value = DateTime.Now;
                        }
                    }
                }
            }

            public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
            {
                return EditingControlFormattedValue;
            }

            public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
            {
                this.Font = dataGridViewCellStyle.Font;
                this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
                this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
            }

            public int EditingControlRowIndex { get; set; }

            /// <summary>
            /// Navigation keys always go to the picker so it can move between and step date fields.
            /// </summary>
            public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
            {
                // Let the DateTimePicker handle the keys listed.
                switch (key & Keys.KeyCode)
                {
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Right:
                    case Keys.Home:
                    case Keys.End:
                    case Keys.PageDown:
                    case Keys.PageUp:
                        return true;
                    default:
                        // Any other key goes to the picker only when the grid does not claim it.
                        return !dataGridViewWantsInputKey;
                }
            }

            public void PrepareEditingControlForEdit(bool selectAll)
            {
                // No preparation needs to be done.
            }

            public bool RepositionEditingControlOnValueChange
            {
                get
                {
                    return false;
                }
            }

            public DataGridView EditingControlDataGridView { get; set; }

            public bool EditingControlValueChanged { get; set; }


            public Cursor EditingPanelCursor
            {
                get
                {
                    return base.Cursor;
                }
            }

            // Notify the DataGridView that the contents of the cell have changed.
            protected override void OnValueChanged(EventArgs eventargs)
            {
                // Marks the edit as changed and the cell as dirty, and, like the numeric editor,
                // needs EditingControlDataGridView to be set first.
                EditingControlValueChanged = true;
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
                base.OnValueChanged(eventargs);
            }
        }

    }

}
