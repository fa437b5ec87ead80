// Stands in for the TSWizards wizard library: a page of a wizard, shown by BaseWizard.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TSWizards
{
	public class BaseStep : UserControl
	{
		protected Label Description;
		private string nextStep;
		private string previousStep;
		private string stepTitle;

		public event HelpEventHandler StepHelpRequested;

		public BaseStep()
		{
			Description = new Label { Dock = DockStyle.Top, Name = "Description" };
			Controls.Add(Description);
		}

		/// <summary>
		/// The name of the step that Next shows; "FINISHED" closes the wizard.
		/// </summary>
		public string NextStep
		{
			get { return nextStep; }
			set { nextStep = value; }
		}

		public string PreviousStep
		{
			get { return previousStep; }
			set { previousStep = value; }
		}

		public string StepTitle
		{
			get { return stepTitle ?? Name; }
			set { stepTitle = value; }
		}

		protected internal virtual void OnShowStep(ShowStepEventArgs e)
		{
		}

		/// <summary>
		/// A step that sets e.Cancel keeps the wizard on it.
		/// </summary>
		protected internal virtual void OnValidateStep(CancelEventArgs e)
		{
		}

		protected internal virtual void OnNext()
		{
		}

		internal void RequestHelp(HelpEventArgs e)
		{
			if (StepHelpRequested != null)
			{
				StepHelpRequested(this, e);
			}
		}
	}

	/// <summary>
	/// A step inside the wizard: the wizard's banner shows its title.
	/// </summary>
	public class BaseInteriorStep : BaseStep
	{
	}

	/// <summary>
	/// A first or last step of the wizard.
	/// </summary>
	public class BaseExteriorStep : BaseStep
	{
	}

	public class ShowStepEventArgs : EventArgs
	{
		private readonly bool forward;

		public ShowStepEventArgs(bool forward)
		{
			this.forward = forward;
		}

		/// <summary>
		/// Whether the step was reached by Next (else by Back or a jump).
		/// </summary>
		public bool Forward
		{
			get { return forward; }
		}
	}
}
