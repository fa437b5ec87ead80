/*
 * Implements a generic up/down spinner. It is built from a text box, increment and decrement
 * buttons, an optional reset button, caller-added extra buttons and a leading label, all laid out
 * right to left in OnResize. Each value change goes through the Value setter, which clamps to
 * minimum and maximum, snaps to the optional List, redraws the text, writes back to a bound data
 * source through BackingStore and raises the value-changed callback. Subclasses supply stepping
 * and parsing, and typed text is parsed back in EditControl_Validating. A string-based Do
 * interface triggers increment, decrement, reset, value input and value/range output, marshalling
 * to the UI thread first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ToolboxBitmap = System.Drawing.ToolboxBitmapAttribute;

[ToolboxBitmapAttribute(typeof(NumericUpDown))]
public abstract partial class SpinnerBase<T> : UserControl, IHoverable, IInteraction where T : IComparable<T> {
  /// <summary>
  /// Re-entry guard for EditControl_Validating, which assigns Value and can rewrite the text box
  /// while it runs.
  /// </summary>
  private bool updatingEditControl;
  private readonly CellButtonPainter incrementButton;
  private readonly CellButtonPainter decrementButton;
  private readonly CellButtonPainter dropDownButton;
  private readonly DecoratedTextBox editControl;
  private readonly AutoSizeLabel valueLabel;
  /// <summary>
  /// Null bounds mean "no limit" to the Value and Default setters, while the Has* helpers also
  /// treat default(T) as unset.
  /// </summary>
  private T delta, maximum, minimum, value, rangeStep;
  private ReadOnlyCollection<T> list;
  /// <summary>
  /// Position of the current value within list, kept in step by NormalizeValue and read by
  /// Increment and Decrement.
  /// </summary>
  private int selectedIndex;
  private string prefix;
  private string suffix;
  private T def;
  private bool hoverEnabled;
  private readonly List<CellButtonPainter> customControls;
  private bool buttonsVisible;
  /// <summary>
  /// Cleared for the length of an Increment or Decrement so that Update redraws the text box only
  /// once, when the step ends.
  /// </summary>
  private bool updateEditControlsOnValueChangedEnabled;
  private string id;
  private bool resetVisible;
  private AccelerationMode acceleration;
  /// <summary>
  /// While true, BackingStore skips writing to the data source, so values read in during
  /// BindToSource are not pushed straight back.
  /// </summary>
  private bool backingStoreTransaction;
  private ChangeHandler2<T> valueChanged;
  private ChangeHandler2<T> incremented;
  private ChangeHandler2<T> decremented;
  private ItemClickHandler<SpinnerBase<T>, CellButtonPainter> itemAdded;

  protected abstract void DoDecrement(uint decrement);
  protected abstract void DoIncrement(uint increment);
  protected abstract bool TryParse(string s, out T value);

  protected SpinnerBase() {
    buttonsVisible = true;
    updateEditControlsOnValueChangedEnabled = true;

    Font = Theme.DefaultFont;
    acceleration = default(AccelerationMode);

    customControls = new List<CellButtonPainter>();

    var image1 = SkinnedControlPainter.LoadSkinnedImage("spinup_glyph.png");
    incrementButton = new CellButtonPainter(image1, 5, true);
    incrementButton.Click += new EventHandler(IncrementButton_Click);
    incrementButton.GotFocus += Common_GotFocus;
    incrementButton.SetAutoRepeat(true);
    incrementButton.TabStop = false;
    incrementButton.MouseHover += Control_MouseHover;
    incrementButton.MouseLeave += Control_MouseLeave;
    incrementButton.Visible = true;
    incrementButton.setCanGetFocus(true);

    var image2 = SkinnedControlPainter.LoadSkinnedImage("spindown_glyph.png");
    decrementButton = new CellButtonPainter(image2, 4, true);
    decrementButton.Click += new EventHandler(DecrementButton_Click);
    decrementButton.GotFocus += Common_GotFocus;
    decrementButton.SetAutoRepeat(true);
    decrementButton.TabStop = false;
    decrementButton.MouseHover += Control_MouseHover;
    decrementButton.MouseLeave += Control_MouseLeave;
    decrementButton.Visible = true;
    decrementButton.setCanGetFocus(true);

    // This button acts as the reset button: it stays hidden until SetResetVisible shows it, and
    // its VisibleChanged handler re-runs the layout.
    dropDownButton = new CellButtonPainter(13, 1);
    dropDownButton.Click += new EventHandler(DropDownButton_Click);
    dropDownButton.GotFocus += Common_GotFocus;
    dropDownButton.SetAutoRepeat(false);
    dropDownButton.TabStop = false;
    dropDownButton.Visible = false;
    dropDownButton.MouseHover += Control_MouseHover;
    dropDownButton.MouseLeave += Control_MouseLeave;
    dropDownButton.VisibleChanged += CustomControl_VisibleChanged;
    dropDownButton.setCanGetFocus(true);

    editControl = new DecoratedTextBox();
    editControl.BorderStyle = BorderStyle.None;
    editControl.SetShowBorder(false);
    editControl.Validating += new CancelEventHandler(EditControl_Validating);
    editControl.Text = "";
    editControl.TabStop = true;
    editControl.SetNumericOnly(true);
    editControl.Hover += Control_MouseHover;
    editControl.UnHover += Control_MouseLeave;
    // Losing focus runs the same parse-and-commit path as validation, so typed text takes effect
    // when the user leaves the box.
    editControl.LostFocus += EditControl_LostFocus;

    valueLabel = new AutoSizeLabel();
    valueLabel.AutoSize = true;
    valueLabel.BorderStyle = BorderStyle.None;
    valueLabel.BackColor = Theme.Background;
    valueLabel.ForeColor = Color.Black;
    valueLabel.TextAlign = ContentAlignment.MiddleLeft;
    valueLabel.WordWrap = false;
    valueLabel.TabStop = false;
    valueLabel.Visible = false;
    valueLabel.Padding = Padding.Empty;
    valueLabel.Margin = Padding.Empty;
    valueLabel.MouseHover += Control_MouseHover;
    valueLabel.MouseLeave += Control_MouseLeave;

    incrementButton.Margin = decrementButton.Margin = dropDownButton.Margin
      = editControl.Margin = Padding.Empty;
    incrementButton.Padding = decrementButton.Padding = dropDownButton.Padding
      = editControl.Padding = Padding.Empty;

    SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    Controls.Add(editControl);
    Controls.Add(incrementButton);
    Controls.Add(decrementButton);
    Controls.Add(dropDownButton);
    Controls.Add(valueLabel);

    BorderStyle = BorderStyle.None;
    SetAlignment(HorizontalAlignment.Left);
    Width = 50;
    Height = 20;
    AutoSize = false;
    // Every Binding added later, including those made by BindToSource, is configured by the
    // handler before it joins the collection.
    DataBindings.CollectionChanging += BindingsCollectionChangingHandler;
    TabStop = true;
    AutoScaleMode = AutoScaleMode.None;
  }
  private void EditControl_LostFocus(object sender, EventArgs e) {
    // A non-null sender means the value is only reassigned when the text differs from the current
    // formatting.
    EditControl_Validating(sender, new CancelEventArgs());
  }
  protected DecoratedTextBox GetTextBox() {
    return editControl;
  }
  public void AddFocusHandler(EventHandler handler) {
    editControl.GotFocus += handler;
  }
  public void RemoveFocusHandler(EventHandler handler) {
    editControl.GotFocus -= handler;
  }
  public void AddClickHandler(EventHandler handler) {
    editControl.Click += handler;
  }
  public void RemoveClickHandler(EventHandler handler) {
    editControl.Click -= handler;
  }
  public void SelectAllText() {
    editControl.SetSelectionStart(0);
    editControl.SetSelectionLength(editControl.Text.Length);
    editControl.Refresh();
  }
  /// <summary>
  /// Makes each new binding push changes both ways as soon as a property changes. Range and List
  /// also get formatting enabled, so type converters can turn the source values into ValueRange and
  /// collection types.
  /// </summary>
  private static void BindingsCollectionChangingHandler(object sender, CollectionChangeEventArgs e) {
    if (e.Action != CollectionChangeAction.Add) return;
    var binding = e.Element as Binding;
    if (binding == null) return;
    binding.ControlUpdateMode = ControlUpdateMode.OnPropertyChanged;
    binding.DataSourceNullValue = null;
    binding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
    binding.FormattingEnabled |= binding.PropertyName == "Range";
    binding.FormattingEnabled |= binding.PropertyName == "List";
  }
  /// <summary>
  /// Starts the value at the range minimum, and that assignment is itself clamped and snapped by
  /// the Value setter.
  /// </summary>
  protected SpinnerBase(ValueRange<T> range): this()  {
    Range = range;
    if (ValueRange<T>.AreNotEqual(range, null)) {
      Value = range.Minimum();
    }
    SetAlignment(HorizontalAlignment.Left);
  }

  protected override void OnPaint(PaintEventArgs e)  {
    // The border starts just left of the text box, so a leading label stays outside it. With zero
    // padding and no label the text box sits at 2, which gives backLeft 0 and a full-width frame.
    int backLeft = editControl.Left - Padding.Left / 2 - 2;
    var pen = new Pen(Theme.Border);
    try {
      e.Graphics.DrawRectangle(pen, backLeft, 0, Width - 1 - backLeft, Height - 1);
    } finally {
      pen?.Dispose();
    }
    base.OnPaint(e);
  }
  protected override void OnEnabledChanged(EventArgs e)  {
    base.OnEnabledChanged(e);

    BackColor = (Enabled) ? SystemColors.Window : Theme.Background;
    Refresh();
  }
  protected override void OnCreateControl()  {
    base.OnCreateControl();
    AutoSize = false;
    BackColor = editControl.BackColor;

    if (!ReferenceEquals(Value, null))
      Update();

    // Size limits are applied once the handle exists, so the control is always kept between 30x20
    // and 150x26 pixels.
    MinimumSize = new Size(30, 20);
    MaximumSize = new Size(150, 26);
  }
  /// <summary>
  /// Clicks on any of the buttons give focus back to the text box, so keyboard input always lands
  /// there.
  /// </summary>
  private void Common_GotFocus(object sender, EventArgs e) {
    editControl.Focus();
  }
  /// <summary>
  /// Lays out from the right edge leftward: reset button, then visible extra buttons, then the
  /// stacked up/down pair, and the text box takes the rest. For example, Width 50 and Height 20
  /// with only the spin buttons gives buttons 17 wide at left 32, each 9 high, and a text box 30
  /// wide.
  /// </summary>
  protected override void OnResize(EventArgs eventargs) {
    base.OnResize(eventargs);

    int totalWidth = 0;

    // Set dropDownButton
    if (resetVisible) {
      totalWidth = dropDownButton.Width = dropDownButton.Height = Height - 2;
      dropDownButton.Left = Width - 1 - totalWidth;
      dropDownButton.Top = 1;
    }

    // Each visible extra button is a square of Height-2 and is placed left of everything already
    // laid out.
    foreach (CellButtonPainter p in customControls) {
      if (!p.Visible) continue;
      p.Width = p.Height = Height - 2;
      totalWidth += p.Width;
      p.Left = Width - 1 - totalWidth;
      p.Top = 1;
    }

    if (buttonsVisible) {
      decrementButton.Width = incrementButton.Width = Height - 3;
      totalWidth += incrementButton.Width;
      decrementButton.Left = incrementButton.Left = Width - 1 - totalWidth;
      // Any odd pixel goes to the increment button: Height 21 gives decrement 9 and increment 10.
      decrementButton.Height = (Height - 2) / 2;
      incrementButton.Height = Height - 2 - decrementButton.Height;
      incrementButton.Top = 1;
      decrementButton.Top = incrementButton.Bottom;
    }

    {
      bool havePrefix = !string.IsNullOrEmpty(valueLabel.Text);
      if (havePrefix) {
        valueLabel.Left = (1 + Padding.Left);
        valueLabel.Top = ((Height - valueLabel.Height - Padding.Vertical) / 2) + Padding.Top;
        // The label's right edge is added to the used width, so the text box is shrunk by the
        // label plus one pixel.
        totalWidth += valueLabel.Right + 1;
      }
      editControl.Margin = new Padding(0, 3, 0, 3);
      editControl.Height = Height - 4;
      editControl.Left = (havePrefix ? valueLabel.Right + 1 : 0) + Padding.Left + 2;
      editControl.Width = Width - 3 - totalWidth;
      editControl.Top = (Height - editControl.Height) / 2;
      valueLabel.Visible = havePrefix;
      incrementButton.Visible = buttonsVisible;
      decrementButton.Visible = buttonsVisible;
    }
  }

  protected override void OnMouseWheel(MouseEventArgs e)  {
    base.OnMouseWheel(e);
    // A standard wheel notch of 120 becomes 4 steps, and any delta below 30 in magnitude does
    // nothing.
    int delta = e.Delta / 30;
    if (delta > 0) {
      for (int i = 0; i < delta; i += 1)
        Increment(1);
    } else if (delta < 0) {
      for (int i = delta; i < 0; i += 1)
        Decrement(1);
    }
  }
  /// <summary>
  /// Routes command keys through OnKeyDown, so Up and Down step the value even while the child text
  /// box has focus. When OnKeyDown does not handle a key, the base processing still runs.
  /// </summary>
  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)  {
    KeyEventArgs e = new KeyEventArgs(keyData);
    OnKeyDown(e);
    return e.Handled || base.ProcessCmdKey(ref msg, keyData);
  }
  protected override void OnKeyDown(KeyEventArgs e)  {
    e.Handled = false;
    switch (e.KeyCode) {
      case Keys.Up:
        Increment(1);
        e.Handled = true;
        break;
      case Keys.Down:
        Decrement(1);
        e.Handled = true;
        break;
      case Keys.Enter:
        // A null sender forces the parsed text to be committed even if it already matches the
        // formatted value.
        EditControl_Validating(null, null);
        break;
      default:
        break;
    }
    base.OnKeyDown(e);
  }

  /// <summary>
  /// With a list, moves selectedIndex down and stops at the first item. With selectedIndex 1,
  /// Decrement(3) gives -2, which is not above 0, so list[0] is chosen. Without a list, the
  /// subclass steps the value. The decremented callback fires even when the value did not move, but
  /// the log entry is written only on a change.
  /// </summary>
  private void Decrement(uint number) {
    onInteractionStart();
    var oldValue = Value;
    if ((list != null) && (list.Count > 0)) {
      if (selectedIndex - number > 0) {
        Value = list[(int) (selectedIndex - number)];
      } else {
        Value = list[0];
      }
    } else {
      DoDecrement(number);
    }
    if (decremented != null)
      decremented(Value);

    if (!Equals(oldValue, Value))
      printValue();

    onInteractionEnd();
  }
  /// <summary>
  /// With a list, moves toward the end and stops at the last item. From index 1 in a five-item
  /// list, Increment(10) fails the test 11 &lt; 4 and picks list[4].
  /// </summary>
  private void Increment(uint number) {
    onInteractionStart();
    var oldValue = Value;
    if ((list != null) && (list.Count > 0)) {
      if (selectedIndex + number < list.Count - 1)
        Value = list[(int) (selectedIndex + number)];
      else
        Value = list[list.Count - 1];
    } else {
      DoIncrement(number);
    }
    if (incremented != null)
      incremented(Value);

    if (!Equals(oldValue, Value))
      printValue();

    onInteractionEnd();
  }
  /// <summary>
  /// Unregistered spinners are logged under their control Name, because id is null.
  /// </summary>
  private void printValue() {
    var name = (id ?? string.Format("Unregistered ({0}) UpDown", Name));
    TraceLogger.Log(TraceLevel.Info, string.Format("{0}.Value={1}", name, Value), "Interaction");
  }
  private void onInteractionStart() {
    updateEditControlsOnValueChangedEnabled = false;
  }
  /// <summary>
  /// Re-enables text refresh, then redraws once to show the value that the step produced.
  /// </summary>
  private void onInteractionEnd() {
    updateEditControlsOnValueChangedEnabled = true;
    Update();
  }

  public T GetMaximum() {
    return this.maximum;
  }
  /// <summary>
  /// A null maximum is ignored. Otherwise the current value is pulled down to the new maximum, and
  /// the editor lock is re-evaluated because HaveRange depends on both bounds.
  /// </summary>
  public void SetMaximum(T maximum) {
    if (ReferenceEquals(null, maximum)) return;
    this.maximum = maximum;
    if (!ReferenceEquals(null, this.value)) {
      if (Value.CompareTo(this.maximum) > 0) Value = this.maximum;
    }
    SetHoverEnabled(hoverEnabled);
  }
  protected bool HasMaximum() {
    // Returns false both when no maximum is set and when the maximum equals default(T), such as 0
    // for numeric types.
    return !ReferenceEquals(this.maximum, null) && this.maximum.CompareTo(default(T)) != 0;
  }
  public T GetMinimum() {
    return this.minimum;
  }
  /// <summary>
  /// Mirrors SetMaximum: a null minimum is ignored, otherwise the current value is pulled up to it
  /// and the editor lock is recomputed.
  /// </summary>
  public void SetMinimum(T minimum) {
    if (ReferenceEquals(null, minimum)) return;
    this.minimum = minimum;
    if (!ReferenceEquals(null, this.value)) {
      if (Value.CompareTo(this.minimum) < 0) Value = this.minimum;
    }
    SetHoverEnabled(hoverEnabled);
  }
  protected bool HasMinimum() {
    return !ReferenceEquals(this.minimum, null) && this.minimum.CompareTo(default(T)) != 0;
  }

  [DefaultValue(0)]
  [Browsable(true)]
  [Category("Behavior")]
  [Description("amount to increment/decrement (in default mode)")]
  public T Delta {
    get { return this.delta; }
    set { this.delta = value; }
  }
  /// <summary>
  /// Binds Value, Range and Default to the source's "property", "propertyRange" and
  /// "propertyDefault" members where they exist. It first copies their current values straight into
  /// the fields, clamping the value into the range, then adds the bindings, all with write-back
  /// suppressed. The text is redrawn at the end.
  /// </summary>
  public void BindToSource(object control, string property) {
    backingStoreTransaction = true;
    DataBindings.Clear();

    //Value

    var valuePI = control.GetType().GetProperty(property);
    if (valuePI != null && valuePI.CanRead) {
      this.value = (T)ObjectConverter(typeof(T), valuePI.GetValue(control, null));
    }

    //Range

    var rangePI = control.GetType().GetProperty(property + "Range");
    if (rangePI != null && rangePI.CanRead) {
      var range = (ValueRange<T>)ObjectConverter(typeof(ValueRange<T>), rangePI.GetValue(control, null));
      if (ValueRange<T>.AreNotEqual(range, null)) {
        this.minimum = range.Minimum();
        this.maximum = range.Maximum();
        if (!ReferenceEquals(this.value, null) && !ReferenceEquals(this.minimum, null) && this.value.CompareTo(this.minimum) < 0) {
          this.value = this.minimum;
        }
        if (!ReferenceEquals(this.value, null) && !ReferenceEquals(this.maximum, null) && this.value.CompareTo(this.maximum) > 0) {
          this.value = this.maximum;
        }
      }
    }

    //Default

    var defPI = control.GetType().GetProperty(property + "Default");
    if (defPI != null && defPI.CanRead) {
      this.def = (T)ObjectConverter(typeof(T), defPI.GetValue(control, null));
    }

    //Assign bindings
    if (valuePI != null) {
      DataBindings.Add("Value", control, property);
    }
    if (rangePI != null) {
      DataBindings.Add("Range", control, property + "Range");
    }
    if (defPI != null) {
      DataBindings.Add("Default", control, property + "Default");
    }

    OnLoad(EventArgs.Empty);
    backingStoreTransaction = false;
    Update();
  }

  /// <summary>
  /// Null passes through, and a value already of exactly the requested type is returned unchanged.
  /// Anything else is converted by the TypeConverter of the source object's own type.
  /// </summary>
  static object ObjectConverter(Type type, object source) {
    if (source == null) return null;

    var converter = TypeDescriptor.GetConverter(source);
    if (source.GetType() != type)
      return converter.ConvertTo(source, type);
    return source;
  }

  /// <summary>
  /// "Reset" is offered only while the reset button is shown.
  /// </summary>
  public ICollection<string> Actions {
    get {
      if (IsResetVisible()) {
        return new[] { "Increment", "Decrement", "Reset" };
      } else {
        return new[] { "Increment", "Decrement" };
      }
    }
  }
  public ICollection<string> Inputs {
    get {
      return new[] { "Value", "Increment", "Decrement" };
    }
  }
  public ICollection<string> Outputs {
    get {
      return new[] { "Value", "Range" };
    }
  }
  public string Id {
    get { return id; }
  }

  /// <summary>
  /// Action names are trimmed and case-insensitive. A disabled control refuses every action, and
  /// calls from other threads are re-run on the UI thread.
  /// </summary>
  public bool Do(string action) {
    if (!Enabled)
      return false;
    if (UiInvoker.IsInvokeRequired())
      return (bool)UiInvoker.InvokeOnUiThread(new ResultDelegate<bool>(() => { return Do(action); }));
    switch (action.Trim().ToLower()) {
      case "increment":
        Increment(1);
        return true;

      case "decrement":
        Decrement(1);
        return true;

      case "reset":
        ResetToDefault();
        return true;

      default:
        return false;
    }
  }
  public bool Do(string action, string input) {
    if (!Enabled)
      return false;
    if (UiInvoker.IsInvokeRequired())
      return (bool)UiInvoker.InvokeOnUiThread(new ResultDelegate<bool>(() => { return Do(action, input); }));
    switch (action.Trim().ToLower()) {
      case "value":
        T value;
        if (!TryParse(input, out value))
          return false;
        Value = value;

        break;

      case "increment":
        uint inc;
        // A count of zero, or one that is not a valid unsigned integer, is rejected before any
        // step is taken.
        if (!uint.TryParse(input, out inc) || inc == 0)
          return false;
        Increment(inc);

        break;

      case "decrement":
        uint dec;
        if (!uint.TryParse(input, out dec) || dec == 0)
          return false;
        Decrement(dec);

        break;
    }
    printValue();
    return true;
  }
  public bool Do(string action, out string output) {
    output = null;
    if (!Enabled) return false;
    if (InvokeRequired) {
      // An out parameter cannot be captured in a lambda, so the result goes through the local outp
      // and is copied out after Invoke returns.
      string outp = bool.FalseString;
      var ret = (bool)Invoke(new ResultDelegate<bool>(() => { return Do(action, out outp); }));
      output = outp;
      return ret;
    }
    if (action.Trim().ToLower() == "value") {
      output = ValueString;
      return true;
    }
    if (action.Trim().ToLower() == "range") {
      output = Range.ToString();
      return true;
    }
    return false;
  }

  //NOTE: invalid 'action' should return FALSE.

  /*
   * Range
   */

  [Category("Behavior")]
  [Browsable(true)]
  [Description("Range")]
  public ValueRange<T> Range {
    // A new ValueRange is built from the current bounds and step on each read, so changing the
    // returned object does not change the spinner.
    get { return new ValueRange<T>(this.minimum, this.maximum, this.rangeStep); }
    set {
      if (ValueRange<T>.AreNotEqual(value, null)) {
        // The minimum is applied before the maximum, and each one clamps the current value as it
        // is set. A null range is ignored.
        SetMinimum(value.Minimum());
        SetMaximum(value.Maximum());
        this.rangeStep = value.Epsilon;
      }
    }
  }
  [Browsable(true)]
  [Category("Behavior")]
  [Description("List of items")]
  [DefaultValue(null)]
  public ReadOnlyCollection<T> List {
    get { return this.list; }
    set {
      // Compares by reference, so assigning an equal but distinct collection still counts as a
      // change.
      if (this.list == value)
        return;
      this.list = value;
      BackingStore("List", this.list);
      // Re-assigning the current value snaps it onto the new list and recomputes selectedIndex,
      // even when the value itself stays the same.
      Value = this.value;
    }
  }

  /// <summary>
  /// Strips the prefix and suffix that Update wrapped around the number, then parses what is left.
  /// A successful parse is committed only when the text differs from the current formatting or the
  /// call came from Enter. If the stored value then differs from the parsed one, for example
  /// because it was clamped or snapped, the text is rewritten.
  /// </summary>
  private void EditControl_Validating(object sender, CancelEventArgs e) {
    if (updatingEditControl == true) return;
    updatingEditControl = true;

    T newValue;

    var fieldText = editControl.Text.Trim();
    if (!string.IsNullOrEmpty(prefix) && fieldText.StartsWith(prefix))
      fieldText = fieldText.Remove(0, prefix.Length);
    if (!string.IsNullOrEmpty(suffix) && fieldText.EndsWith(suffix))
      fieldText = fieldText.Remove(fieldText.Length - suffix.Length, suffix.Length);
    fieldText = fieldText.Trim();
    var isNotValid = !TryParse(fieldText, out newValue);
    if (!isNotValid) {
      if (!(Format().Trim().Equals(fieldText.Trim())) || sender == null) {
        Value = newValue;
        printValue();
      }
    }

    if (ReferenceEquals(newValue, null) || (!ReferenceEquals(Value, null) && Value.CompareTo(newValue) != 0)) {
      Update();
    }
    updatingEditControl = false;
  }

  /// <summary>
  /// Text is the leading label rather than the edit box contents, and changing it re-runs the
  /// layout so the box shifts right of the label.
  /// </summary>
  public override string Text {
    get { return valueLabel.Text; }
    set {
      if (valueLabel.Text == value)
        return;
      valueLabel.Text = value;
      OnResize(EventArgs.Empty);
    }
  }
  public int GetLabelMinimumWidth() {
    return valueLabel.MinimumSize.Width;
  }
  public void SetLabelMinimumWidth(int value) {
    int cached = valueLabel.MinimumSize.Width;
    if (cached == value) return;

    valueLabel.MinimumSize = new Size(value, valueLabel.MinimumSize.Height);
    OnResize(EventArgs.Empty);
  }
  /// <summary>
  /// The list must be sorted ascending for BinarySearch. A value that is missing maps to the next
  /// larger item, or to the last item when it lies past the end. With {10,20,30}, 25 gives ~b = 2,
  /// which is 30, and 35 gives 3, clamped to 2, which is also 30.
  /// </summary>
  private T NormalizeValue(T val) {
    if (list != null && list.Count > 0) {
      List<T> lstCopy = new List<T>(list);
      int b = lstCopy.BinarySearch(val);
      if (b >= 0)
        selectedIndex = b;
      else {
        b = ~b;
        if (b >= list.Count)
          b -= 1;
        selectedIndex = b;
        val = list[selectedIndex];
      }
    }
    return val;
  }

  /// <summary>
  /// Does nothing during an interaction. Off the UI thread it posts itself through BeginInvoke and
  /// returns at once.
  /// </summary>
  private void Update() {
    if (!updateEditControlsOnValueChangedEnabled) return;

    if (InvokeRequired) {
      BeginInvoke(new MethodInvoker(Update_));
      return;
    }
    // The prefix and suffix are joined with single spaces, so prefix "$", value 5 and suffix "USD"
    // show as "$ 5 USD". EditControl_Validating removes them again.
    var editControlText = new System.Text.StringBuilder(Format());
    if (!string.IsNullOrEmpty(prefix))
      editControlText.Insert(0, " ").Insert(0, prefix);
    if (!string.IsNullOrEmpty(suffix))
      editControlText.Append(" ").Append(suffix);
    editControl.Text = editControlText.ToString();
    editControl.Invalidate();
    editControl.Refresh();
  }
  private void Update_() {
    Update();
  }

  //Overridable, but doesn't have to.
  protected virtual string Format() {
    return Value.ToString();
  }

  /*
   * Prefix & Suffix
   */

  public string GetPrefix() {
    return this.prefix;
  }
  public void SetPrefix(string value) {
    // The text box is redrawn right away, so the new prefix shows without waiting for the next
    // value change.
    this.prefix = value;
    Update();
  }
  public string GetSuffix() {
    return this.suffix;
  }
  public void SetSuffix(string value) {
    this.suffix = value;
    Update();
  }

  private void IncrementButton_Click(object sender, EventArgs e) {
    Increment(1);
  }
  private void DecrementButton_Click(object sender, EventArgs e) {
    Decrement(1);
  }
  private void DropDownButton_Click(object sender, EventArgs e) {
    // The reset is logged only when it actually changed the value.
    var prev = Value;
    ResetToDefault();
    if (!Equals(prev, Value))
      printValue();
  }

  public T Default {
    get {
      return this.def;
    }
    // A null default is ignored. Otherwise it is clamped to the maximum and then the minimum, so
    // the minimum wins if the bounds cross. It is written back to the source only when it differs
    // from the stored default.
    set {
      if (ReferenceEquals(null, value))
        return;
      if (!ReferenceEquals(null, maximum)) {
        if (value.CompareTo(GetMaximum()) > 0)
          value = GetMaximum();
      }
      if (!ReferenceEquals(null, minimum)) {
        if (value.CompareTo(GetMinimum()) < 0)
          value = GetMinimum();
      }
      if (ReferenceEquals(null, this.def) || this.def.CompareTo(value) != 0) {
        this.def = value;
        BackingStore("Default", this.def);
      }
    }
  }
  protected bool HasDefault() {
    return !ReferenceEquals(this.def, null) && this.def.CompareTo(default(T)) != 0;
  }
  public void ResetToDefault() {
    // If Default is bound, its current value is first pulled from the data source, so the reset
    // uses the source's latest default.
    if (DataBindings["Default"] != null && DataBindings["Default"].IsBinding) {
      DataBindings["Default"].ReadValue();
    }

    if (!ReferenceEquals(null, this.def))
      Value = Default;
  }

  public bool IsResetVisible() {
    return this.resetVisible;
  }
  public void SetResetVisible(bool value) {
    // Both the field and the button state are compared, so the two are brought back into step even
    // if only one of them differs.
    if (dropDownButton.Visible != value || resetVisible != value) {
      dropDownButton.Visible = resetVisible = value;
      OnResize(EventArgs.Empty);
    }
  }
  public bool AreButtonsVisible() {
    return this.buttonsVisible;
  }
  public void SetButtonsVisible(bool value) {
    if (this.buttonsVisible != value) {
      this.buttonsVisible = value;
      OnResize(EventArgs.Empty);
    }
  }

  /*
   * Value
   */

  public T Value {
    get {
      return this.value;
    }
    // Applies in order: ignore null, clamp to the maximum, clamp to the minimum, snap to the list.
    // Only if Compare reports a change does it store the value, redraw, write back to the bound
    // source and raise valueChanged.
    set {
      if (ReferenceEquals(null, value))
        return;
      if (!ReferenceEquals(null, maximum)
        && value.CompareTo(GetMaximum()) > 0
        ) {
        value = GetMaximum();
      }
      if (!ReferenceEquals(null, minimum)
        && value.CompareTo(GetMinimum()) < 0
      ) {
        value = GetMinimum();
      }
      value = NormalizeValue(value);
      if (Compare(value)) {
        this.value = value;
        Update();
        BackingStore("Value", this.value);
        if (valueChanged != null)
          valueChanged(this.value);
      }
    }
  }

  /// <summary>
  /// Subclasses may override this to change what counts as a new value. By default any value counts
  /// while none is stored.
  /// </summary>
  protected virtual bool Compare(T value) {
    return ReferenceEquals(null, this.value) || this.value.CompareTo(value) != 0;
  }
  protected bool HasValue() {
    return !ReferenceEquals(this.value, null) && this.value.CompareTo(default(T)) != 0;
  }

  public bool IsHoverEnabled() {
    return this.hoverEnabled;
  }
  /// <summary>
  /// The text box is locked only when hover is enabled and HaveRange holds.
  /// </summary>
  public void SetHoverEnabled(bool value) {
    this.hoverEnabled = value;
    editControl.SetLocked(value && HaveRange());
  }
  private bool HaveRange() {
    // Returns true when either bound is unset, or when the minimum equals the maximum.
    if (ReferenceEquals(minimum, null) || ReferenceEquals(maximum, null))
      return true;
    return minimum.CompareTo(maximum) == 0;
  }
  public HorizontalAlignment GetAlignment() {
    return editControl.GetTextAlign();
  }
  public void SetAlignment(HorizontalAlignment value) {
    editControl.SetTextAlign(value);
  }
  protected void SetRangeStep(T rangeStep) {
    this.rangeStep = rangeStep;
  }

  protected T GetRangeStep() {
    return rangeStep;
  }

  public AccelerationMode GetAcceleration() {
    return acceleration;
  }
  public void SetAcceleration(AccelerationMode value) {
    acceleration = value;
  }

  /// <summary>
  /// Finds the binding for the named control property and writes the converted value to the
  /// matching member of its data source, if that member is writable. It does nothing during
  /// BindToSource or when the property is not bound.
  /// </summary>
  private void BackingStore(string property, object value) {
    if (backingStoreTransaction) return;

    var db = DataBindings[property];
    if (null == db) return;

    var info = db.DataSource.GetType().GetProperty(db.BindingMemberInfo.BindingMember);
    if (info.CanWrite) {
      info.SetValue(db.DataSource, ObjectConverter(info.PropertyType, value), null);
    }
  }

  public void AddValueChangedHandler(ChangeHandler2<T> handler) {
    valueChanged += handler;
  }
  public void RemoveValueChangedHandler(ChangeHandler2<T> handler) {
    valueChanged -= handler;
  }
  public void AddIncrementedHandler(ChangeHandler2<T> handler) {
    incremented += handler;
  }
  public void RemoveIncrementedHandler(ChangeHandler2<T> handler) {
    incremented -= handler;
  }
  public void AddDecrementedHandler(ChangeHandler2<T> handler) {
    decremented += handler;
  }
  public void RemoveDecrementedHandler(ChangeHandler2<T> handler) {
    decremented -= handler;
  }
  public void AddItemAddedHandler(ItemClickHandler<SpinnerBase<T>, CellButtonPainter> handler) {
    itemAdded += handler;
  }
  public void RemoveItemAddedHandler(ItemClickHandler<SpinnerBase<T>, CellButtonPainter> handler) {
    itemAdded -= handler;
  }

  /// <summary>
  /// Each extra button raises the item callback when clicked, redirects focus to the text box and
  /// triggers a relayout when its visibility changes. It is placed left of the reset button.
  /// </summary>
  public void AddExtraButton(CellButtonPainter p) {
    p.Click += new EventHandler(Custom_Click);
    p.GotFocus += Common_GotFocus;
    p.MouseHover += Control_MouseHover;
    p.MouseLeave += Control_MouseLeave;
    p.TabStop = false;
    p.VisibleChanged += CustomControl_VisibleChanged;
    customControls.Add(p);
    this.Controls.Add(p);
    OnResize(EventArgs.Empty);
  }
  private void CustomControl_VisibleChanged(object sender, EventArgs e) {
    OnResize(EventArgs.Empty);
  }
  private void Custom_Click(object sender, EventArgs e) {
    if (itemAdded != null)
      itemAdded(this, sender as CellButtonPainter);
  }

  /// <summary>
  /// Moving between the spinner's own child parts does not count as leaving. UnHover fires only
  /// once the cursor is outside the whole control.
  /// </summary>
  private void Control_MouseLeave(object sender, EventArgs e) {
    var localCursorPosition = PointToClient(Cursor.Position);
    if (!ClientRectangle.Contains(localCursorPosition))
      if (UnHover != null)
        UnHover(this, e);
  }
  private void Control_MouseHover(object sender, EventArgs e) {
    // No hover is reported while any mouse button is held down.
    if (MouseButtons != 0)
      return;
    if (Hover != null)
      Hover(this, e);
  }
  protected override void OnMouseLeave(EventArgs e) {
    Control_MouseLeave(this, e);
    base.OnMouseLeave(e);
  }
  protected override void OnMouseHover(EventArgs e) {
    Control_MouseHover(this, e);
    base.OnMouseHover(e);
  }
  public event EventHandler Hover;
  public event EventHandler UnHover;
  public bool CanHover {
    get {
      // Hover is refused while the user is typing in the text box.
      return !editControl.GetFocused();
    }
  }

  /*
   * Property Hide for NumericUpDown
   */
  public override System.Drawing.Size MaximumSize {
    get {
      return base.MaximumSize;
    }
    set {
      base.MaximumSize = value;
    }
  }
  /// <summary>
  /// Returning false keeps the size limits out of designer-generated code, since OnCreateControl
  /// sets them anyway.
  /// </summary>
  protected bool ShouldSerializeMaximumSize() {
    return false;
  }
  public override System.Drawing.Size MinimumSize {
    get {
      return base.MinimumSize;
    }
    set {
      base.MinimumSize = value;
    }
  }
  protected bool ShouldSerializeMinimumSize() {
    return false;
  }

  public override System.Drawing.Font Font {
    get {
      return base.Font;
    }
    set {
      base.Font = value;
    }
  }
  protected bool ShouldSerializeFont() {
    return false;
  }

  public override System.Drawing.Color BackColor {
    get {
      return base.BackColor;
    }
    set {
      base.BackColor = value;
    }
  }
  /// <summary>
  /// This is the text that Do returns for the "value" output.
  /// </summary>
  protected virtual string ValueString {
    get {
      return Value.ToString();
    }
  }
  protected bool ShouldSerializeBackColor() {
    // The back colour is serialized only when it differs from the Window colour used by enabled
    // spinners.
    return BackColor != SystemColors.Window;
  }
}
