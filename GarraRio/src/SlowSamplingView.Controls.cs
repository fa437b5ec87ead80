/*
 * Puts the slow-sampling check and a transition drop-down on the view and passes their changes to
 * a SlowSamplingController created in the constructor. The chosen transition index is kept in a
 * field so it can be selected again after the list is refilled. An index beyond the list leaves
 * nothing selected.
 */
using System.Windows.Forms;

/// <summary>
/// SlowSamplingView's controls: the slow-sampling display check and the transition choice.
/// </summary>
internal partial class SlowSamplingView
{
    private readonly ComboBox transitionBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
    /// <summary>
    /// The last transition index the controller set. It outlives refills of the list.
    /// </summary>
    private int transition;

    public SlowSamplingView(StateNotifier manager)
    {
        slowSamplingCheckBox = new VisualCheckBox { Dock = DockStyle.Top, Text = "Slow sampling display" };
        Controls.Add(transitionBox);
        Controls.Add(slowSamplingCheckBox);
        controller = new SlowSamplingController(this, manager);
        // Load runs before the handlers below are attached, so anything it puts into the controls
        // is not sent back to the controller.
        controller.Load();
        slowSamplingCheckBox.CheckedChanged += OnSlowSamplingCheckedChanged;
        transitionBox.SelectedIndexChanged += delegate
        {
            // SelectedIndex is -1 when nothing is selected, for example after a refill or an
            // out-of-range transition, and that value is not passed on.
            if (transitionBox.SelectedIndex >= 0)
            {
                controller.SetSlowSamplingTransition(transitionBox.SelectedIndex);
            }
        };
    }

    public void SetSlowSamplingTransition(int transition)
    {
        this.transition = transition;
        // For example, transition 3 with three items selects nothing.
        transitionBox.SelectedIndex = transition < transitionBox.Items.Count ? transition : -1;
    }

    public void PopulateSlowSampTransChoices(int[] msPerDivision)
    {
        // Clearing leaves the stored transition untouched, but this method does not select it
        // again.
        transitionBox.Items.Clear();
        foreach (int value in msPerDivision)
        {
            // For example, 50 becomes "50 ms/div".
            transitionBox.Items.Add(value + " ms/div");
        }
    }

    /// <summary> Relabels the choices in the collection-time unit of the preferences </summary>
    public void PopulateSlowSampTransForCurrentDevice(string[] labels)
    {
        transitionBox.Items.Clear();
        transitionBox.Items.AddRange(labels);
        // Selects the remembered transition again after the labels are replaced.
        transitionBox.SelectedIndex = transition < labels.Length ? transition : -1;
    }
}
