// Stands in for the TSWizards wizard library: a dialog stepping through named BaseSteps with
// Back, Next, Cancel and Help.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TSWizards
{
	public class BaseWizard : Form
	{
		public const string Finished = "FINISHED";

		protected Button _helpButton;
		protected Panel wizardTop;
		protected Button cancel;
		protected Button back;
		protected Button next;
		protected Panel panelStep;
		private readonly Label title;
		private readonly Dictionary<string, BaseStep> steps = new Dictionary<string, BaseStep>();
		private string firstStepName;
		private BaseStep current;

		public BaseWizard()
		{
			wizardTop = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = SystemColors.Window, Name = "wizardTop" };
			title = new Label { Dock = DockStyle.Fill, Font = new Font(Font, FontStyle.Bold) };
			wizardTop.Controls.Add(title);
			panelStep = new Panel { Dock = DockStyle.Fill, Name = "panelStep" };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			cancel = new Button { Name = "cancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			next = new Button { Name = "next", Text = "Next >" };
			back = new Button { Name = "back", Text = "< Back" };
			_helpButton = new Button { Name = "_helpButton", Text = "Help" };
			buttons.Controls.AddRange(new Control[] { cancel, next, back, _helpButton });
			Controls.Add(panelStep);
			Controls.Add(wizardTop);
			Controls.Add(buttons);
			CancelButton = cancel;
			next.Click += delegate { MoveNext(); };
			back.Click += delegate { if (current != null) MoveTo(current.PreviousStep, false); };
			_helpButton.Click += delegate { if (current != null) current.RequestHelp(new HelpEventArgs(MousePosition)); };
		}

		public string FirstStepName
		{
			get { return firstStepName; }
			set { firstStepName = value; }
		}

		public void AddStep(string name, BaseStep step)
		{
			steps[name] = step;
		}

		public void MoveTo(string name)
		{
			MoveTo(name, false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			MoveTo(firstStepName, true);
		}

		/// <summary>
		/// Validates the step shown; a step that allows it goes on to its NextStep, the last one
		/// closes the wizard with OK.
		/// </summary>
		private void MoveNext()
		{
			if (current == null)
			{
				return;
			}
			CancelEventArgs validate = new CancelEventArgs();
			current.OnValidateStep(validate);
			if (validate.Cancel)
			{
				return;
			}
			current.OnNext();
			if (current.NextStep == Finished)
			{
				DialogResult = DialogResult.OK;
				Close();
				return;
			}
			MoveTo(current.NextStep, true);
		}

		private void MoveTo(string name, bool forward)
		{
			BaseStep step;
			if (name == null || !steps.TryGetValue(name, out step))
			{
				return;
			}
			panelStep.Controls.Clear();
			step.Dock = DockStyle.Fill;
			panelStep.Controls.Add(step);
			current = step;
			title.Text = step.StepTitle;
			wizardTop.Visible = step is BaseInteriorStep;
			back.Enabled = step.PreviousStep != null;
			next.Text = step.NextStep == Finished ? "Finish" : "Next >";
			step.OnShowStep(new ShowStepEventArgs(forward));
		}
	}
}
