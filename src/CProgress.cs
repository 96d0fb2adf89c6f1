using ComCtrlsNet;
using System;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Services;

using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI
{
  /// <summary>
  /// Summary description for frmProgress.
  /// </summary>
  public class CProgress : System.Windows.Forms.Form
  {
    #region Construction, destruction, and event Handlers

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Protected, so instances come from the static Show methods, which keep Instance pointing at
    /// the open window.
    /// </summary>
    protected CProgress()
    {
      InitializeComponent();
      // Replaces the fixed "Cancel" text set in InitializeComponent, so this must run after it.
      this.btnCancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");

      InitDefaults();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
        // Clears the singleton even when the form is disposed without closing, so later static
        // calls do not reach a disposed window.
        Instance = null;
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      GeneralProperties gp = GeneralProperties.Instance;

      this.lbl = new System.Windows.Forms.Label();
      this.oPB = new ProgressBarEx();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // lbl
      //
      this.lbl.Location = new System.Drawing.Point(0, 0);
      this.lbl.Name = "lbl";
      this.lbl.Size = new System.Drawing.Size(328, 32);
      this.lbl.TabIndex = 0;
      this.lbl.Text = gp.ProductName;
      this.lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      //
      // oPB
      //
      this.oPB.BarColor = System.Drawing.SystemColors.ActiveCaption;
      this.oPB.Location = new System.Drawing.Point(8, 40);
      this.oPB.Maximum = 100;
      this.oPB.Minimum = 0;
      this.oPB.Name = "oPB";
      this.oPB.Size = new System.Drawing.Size(312, 16);
      this.oPB.Smooth = true;
      this.oPB.Step=1;
      this.oPB.TabIndex = 1;
      this.oPB.Value = 0;
      this.oPB.Vertical = false;
      
      //
      // btnCancel
      //
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(240, 60);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(80, 17);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      //
      // CProgress
      //
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(328, 79);
      this.ControlBox = false;
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.oPB);
      this.Controls.Add(this.lbl);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CProgress";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = gp.ProductName;
      this.ResumeLayout(false);

    }

    #endregion

    #region Public (static) Methods

    /// <summary>
    /// The singleton instance of this class.
    /// </summary>
    public static CProgress Instance { get; protected set; }

    /// <summary>
    /// Creates the singleton instance and displays it.
    /// </summary>
    /// <param name="label">The label to show.</param>
    public static void ShowProgress(string label)
    {
      CProgress.ShowProgress(label, VisualStyle.NonModalForm, null);
    }

    /// <summary>
    /// Creates the singleton instance and displays it as a label.
    /// </summary>
    /// <param name="label">The label to show.</param>
    public static void ShowLabel(string label)
    {
      // An open label window is only retitled; any other open style, or no window at all, goes
      // through ShowProgress.
      if ((Instance == null) ||
          (Instance.m_style != VisualStyle.NonModalLabel)) {
        CProgress.ShowProgress(label, VisualStyle.NonModalLabel, null);
      }
      else {
        CProgress.SetLabel(label);
      }
    }

    /// <summary>
    /// Creates the singleton instance and displays it.
    /// </summary>
    /// <param name="label">The label to show.</param>
    /// <param name="callback">The callback to invoke.</param>
    public static void ShowProgress(string label, ProgressCallback callback)
    {
      CProgress.ShowProgress(label, VisualStyle.ModalCallback, callback);
    }

    /// <summary>
    /// Creates the singleton instance and displays it as a label.
    /// </summary>
    /// <param name="label">The label to show.</param>
    /// <param name="callback">The callback to invoke.</param>
    public static void ShowLabel(string label, ProgressCallback callback)
    {
      CProgress.ShowProgress(label, VisualStyle.ModalLabel, callback);
    }

    /// <summary>
    /// Creates the singleton instance and displays it.
    /// </summary>
    /// <param name="label">The initial text of the progress label.</param>
    /// <param name="style">The style in which to display the progress dialog.</param>
    /// <param name="callback">The callback to invoke, in case of a modal callback style.</param>
    protected static void ShowProgress(string label, VisualStyle style, ProgressCallback callback)
    {
      if (Instance != null && callback != null) {
        // Run the callback inside the open window, so that the caller finds its results.
        Instance.Label = label;
        Instance.ProcessCallback(callback);
      }
      else if (Instance != null) {
        // With a window open and no callback, the request is passed to AddTask instead of opening
        // a second window alongside the current one.
        ApplicationServerServiceProvider.Instance.AddTask(() => CProgress.ShowProgress(label, style, callback));
      }
      else {
        // Instance is set before showing because the modal styles block inside ShowProgressBar,
        // and the callback reaches this window through Instance and the static setters.
        CProgress progress = Instance = new CProgress();
        try {
          progress.ShowProgressBar(label, style, callback);
        }
        catch {
          progress.Dispose();   // a window that failed to show is no current one
          throw;
        }
      }
    }

    /// <summary>
    /// Sets the label of the singleton instance.
    /// </summary>
    /// <param name="value">The new label text.</param>
    public static void SetLabel(string value)
    {
      if (Instance != null) {
        Instance.Label = value;
      }
    }

    /// <summary>
    /// Sets the maximum range value of the progress bar.
    /// </summary>
    /// <param name="value">The maximum range.</param>
    public static void SetMax(int value)
    {
      if (Instance != null) {
        Instance.ProgressMax = value;
      }
    }

    /// <summary>
    /// Sets the minimum range value of the progress bar.
    /// </summary>
    /// <param name="value">The minimum range.</param>
    public static void SetMin(int value)
    {
      if (Instance != null) {
        Instance.ProgressMin = value;
      }
    }

    /// <summary>
    /// Sets the position of the progress bar within the minimum and maximum range.
    /// </summary>
    /// <param name="value">The new position value.</param>
    public static void SetValue(int value)
    {
      if (Instance != null) {
        Instance.ProgressValue = value;
      }
    }

    /// <summary>
    /// Hides the progress form, and disposes of it.
    /// </summary>
    public static void End()
    {
      if (Instance != null) {
        Instance.Close();
      }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// The progress bar label.
    /// </summary>
    public string Label {
      get { return lbl.Text; }
      set {
        lbl.Text = value;
        // DoEvents lets the label repaint while the caller keeps the UI thread busy. It also lets
        // other queued input run, so calls can re-enter here.
        System.Windows.Forms.Application.DoEvents();
      }
    }

    /// <summary>
    /// The maximum range value of the progress bar.
    /// </summary>
    public int ProgressMax {
      get { return oPB.Maximum; }
      set { oPB.Maximum = value; }
    }

    /// <summary>
    /// The minimum range value of the progress bar.
    /// </summary>
    public int ProgressMin {
      get { return oPB.Minimum; }
      set { oPB.Minimum = value; }
    }

    /// <summary>
    /// The position of the progress bar within the minimum and maximum range.
    /// </summary>
    public int ProgressValue {
      get { return oPB.Value; }
      set {
        oPB.Value = value;
        // Same reason as in Label: the bar repaints while the caller's work holds the UI thread.
        System.Windows.Forms.Application.DoEvents();
      }
    }


    /// <summary>
    /// Determine whether the cancel button was clicked.
    /// </summary>
    public bool CancelClicked { get { return m_cancelled; } }


    #endregion

    #region Protected Methods

    /// <summary>
    /// Initialize default member variables.
    /// </summary>
    protected void InitDefaults()
    {
      m_CallbackFn = null;
      m_InCall = false;
      m_cancelled = false;
    }

    /// <summary>
    /// Creates a dialog containing a progress bar and a label.
    /// </summary>
    /// <param name="label">The initial text of the progress label.</param>
    /// <param name="style">The style in which to display the progress dialog.</param>
    /// <param name="CallbackFn">The callback to invoke, in case of a modal callback style.</param>
    protected DialogResult ShowProgressBar(string label, VisualStyle style, ProgressCallback CallbackFn = null)
    {
      // Before CServiceManager is initialized there is no owner form to center on.
      return ShowProgressBar(CServiceManager.IsInitialized ? CServiceManager.Instance.Parent : null, label, style, CallbackFn);
    }

    /// <summary>
    /// Creates a dialog containing a progress bar and a label.
    /// </summary>
    /// <param name="owner">The owner form.</param>
    /// <param name="label">The initial text of the progress label.</param>
    /// <param name="style">The style in which to display the progress dialog.</param>
    /// <param name="CallbackFn">The callback to invoke, in case of a modal callback style.</param>
    protected DialogResult ShowProgressBar(Form owner, string label, VisualStyle style, ProgressCallback CallbackFn)
    {
      // Stays None for the non-modal styles, which return at once after Show.
      DialogResult retn = DialogResult.None;

      // Initialize the dialog result and such.
      InitDefaults();
      
      
      // Setup the visual aspects of the form.
      SetupVisualProgressProperties(label, style);

      this.Refresh(); //Work around where dialogue box is initially blank

      switch (m_style) {
        // Non-modal: menu items are disabled while the window is open and re-enabled in OnClosed,
        // and the call returns without waiting.
        case VisualStyle.NonModalForm: // Regular non-modal progress dialog-box with a label and progress bar.
        case VisualStyle.NonModalLabel: // Regular non-modal progress label.
          // Remember the previous value.
          States.Application_DisabledMenuItems.Set(true);
          SetCenterOwnerForm(owner);
          this.Show();
          break;

        case VisualStyle.ModalForm: // Regular modal progress dialog-box with a label and progress bar.
          // Blocks until the window closes. Disposing afterwards also clears Instance.
          retn = ShowDialog(owner);
          this.Dispose();
          break;

        case VisualStyle.ModalCallbackCancel:
        case VisualStyle.ModalCallback: // Modal progress dialog-box with the form code driving the callback.
          if (!m_InCall) {
            // Store the callback function, and call it later.
            m_CallbackFn = CallbackFn;
            // ShowDialog blocks; OnShown runs the stored callback and closes the dialog when the
            // callback returns or throws, and that ends this call.
            retn = ShowDialog(owner);
            this.Dispose();
          }
          break;

        case VisualStyle.ModalLabel: // Regular modal progress label.
          if (!m_InCall) {
            // Store the callback function, and call it later.
            m_CallbackFn = CallbackFn;
            retn = ShowDialog(owner);
            this.Dispose();
          }
          break;
      }
      return retn;
    }

    /// <summary>
    /// Closes the dialog box.
    /// </summary>
    public new void Close() {
      // Calls from worker threads are marshaled to the UI thread; Invoke waits until the form has
      // closed.
      if (this.InvokeRequired) {
        this.Invoke(new Action(this.Close));
      }
      else {
        base.Close();
      }
    }

    /// <summary>
    /// Called when this form is closed.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      switch (m_style) {
        case VisualStyle.NonModalForm:
        case VisualStyle.NonModalLabel:
          // Undoes the Set(true) made when a non-modal window was shown; the modal styles never
          // disabled menu items here.
          States.Application_DisabledMenuItems.Reset();
          break;
      }

      // Clearing Instance lets the next Show call open a new window instead of passing the request
      // to AddTask.
      Instance = null;
    }

    /// <summary>
    /// Center this form on the parent form
    /// </summary>
    /// <param name="owner">The owner form.</param>
    protected void SetCenterOwnerForm(Form owner)
    {
      if (owner != null) {
        // Example: owner Left 100, Width 800 and this Width 340 give 100 + (800 - 340) / 2 = 330;
        // the same is done vertically. This takes effect because the non-modal styles set
        // StartPosition to Manual.
        this.Location = new System.Drawing.Point(owner.Left + (owner.Width - this.Width) / 2, owner.Top + (owner.Height - this.Height) / 2);
      }
      else {
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      }
    }

    /// <summary>
    /// Setup the visual progress settings for the form based on the specified style.
    /// </summary>
    /// <param name="label">The initial text of the progress label.</param>
    /// <param name="style">The style in which to display the progress dialog.</param>
    protected void SetupVisualProgressProperties(string label, VisualStyle style)
    {
      lbl.Text = label;
      // m_style is read by OnClosed and ShowLabel, so it must be set before the window shows.
      m_style = style;
      switch (m_style) {
        case VisualStyle.NonModalForm: // Regular non-modal progress dialog-box with a label and progress bar.
          this.TopMost = true;
          this.lbl.Size = new System.Drawing.Size(this.lbl.Width, 32);
          this.oPB.Visible = true;
          this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
          this.btnCancel.Visible = false;
          // A client height of 63 cuts off the cancel button at Y 60; only ModalCallbackCancel
          // uses the full 79.
          this.ClientSize = new System.Drawing.Size(328, 63);
          break;
        case VisualStyle.NonModalLabel: // Regular non-modal progress label.
          this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
          this.TopMost = true;
          // The label-only styles double the label height to 64, filling the space of the hidden
          // progress bar.
          this.lbl.Size = new System.Drawing.Size(this.lbl.Width, 64);          
          this.lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
          this.oPB.Visible = false;
          this.btnCancel.Visible = false;
          this.ClientSize = new System.Drawing.Size(328, 63);
          break;
        case VisualStyle.ModalForm: // Regular modal progress dialog-box with a label and progress bar.
          this.TopMost = false;
          this.lbl.Size = new System.Drawing.Size(this.lbl.Width, 32);
          this.oPB.Visible = true;
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.btnCancel.Visible = false;
          this.ClientSize = new System.Drawing.Size(328, 63);
          break;
        case VisualStyle.ModalCallback: // Regular modal progress dialog-box with a label and a progress bar.
          this.TopMost = false;
          this.lbl.Size = new System.Drawing.Size(this.lbl.Width, 32);
          this.oPB.Visible = true;
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.btnCancel.Visible = false;
          this.ClientSize = new System.Drawing.Size(328, 63);
          break;
        case VisualStyle.ModalCallbackCancel: // Regular modal progress dialog-box with a label, a progress bar and a cancel button.
          this.TopMost = false;
          this.lbl.Size = new System.Drawing.Size(this.lbl.Width, 32);
          this.oPB.Visible = true;
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.btnCancel.Visible = true;
          this.ClientSize = new System.Drawing.Size(328, 79);
          break;
        case VisualStyle.ModalLabel: // Regular modal progress label.
          this.TopMost = false;
          this.lbl.Size = new System.Drawing.Size(this.lbl.Width, 64);
          this.lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
          this.oPB.Visible = false;
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.btnCancel.Visible = false;
          this.ClientSize = new System.Drawing.Size(328, 63);
          break;
      }
    }

    /// <summary>
    /// Disable events on this application, and processes the callback method.
    /// </summary>
    protected void ProcessCallback(ProgressCallback callback)
    {
      // DoEvents before and after lets pending paint messages through, so the dialog is drawn
      // before the callback runs and shows its final state afterwards.
      System.Windows.Forms.Application.DoEvents();
      callback(this);
      System.Windows.Forms.Application.DoEvents();
    }
    #endregion

    #region Private Event Handlers

    /// <summary>
    /// Called when the form is first shown.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // The callback runs at most once per show; m_InCall guards against starting it again while
      // it runs.
      if (!m_InCall && (m_CallbackFn != null)) {
        try {
          m_InCall = true;
          ProcessCallback(m_CallbackFn);
          m_InCall = false;
          m_CallbackFn = null;
        }
        finally {
          // Closing in finally ends ShowDialog even when the callback throws; the exception still
          // propagates after the close.
          Close();
        }
      }
    }

    /// <summary>
    /// Called when the cancel button is clicked.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      // Only records the click; the running callback sees it only by reading CancelClicked.
      m_cancelled = true;
    }

    #endregion

    #region Private Member Variables

    private ProgressCallback m_CallbackFn;
    /// <summary>
    /// True only while OnShown runs the stored callback.
    /// </summary>
    private bool m_InCall;
    private bool m_cancelled;
    private VisualStyle m_style;
    private System.Windows.Forms.Label lbl;
    private ProgressBarEx oPB;
    private System.Windows.Forms.Button btnCancel;

    #endregion

  }
}
