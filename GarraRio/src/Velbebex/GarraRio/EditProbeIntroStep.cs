namespace Velbebex.GarraRio
{
	partial class EditProbeIntroStep
	{
		readonly ProbeSetting _probe;

		/// <summary>
		/// Constructs the intro step of the wizard editing the given probe
		/// </summary>
		public EditProbeIntroStep( ProbeSetting probe, WizardSequencer sequencer )
		{
			_probe = probe;
			_sequencer = sequencer;
			// The jump link is offered until the user moves on
			_jumpEnabled = true;
			InitializeComponent();
		}
	}
}
