/*
 * Exercises MeasurementManager on a device opened through DeviceSelectionManager. Each test builds
 * its own manager with Manager(), adds rows with CreateAndAdd and feeds captures through
 * ProcessCapture. It then checks row results, statistics, Edit and removal, and what a WindowHost
 * grid shows. SpikeSource is read again on every capture, so a test sets Peak just before
 * ProcessCapture and knows that capture's maximum exactly. Expected texts go through Volts, so
 * they match the row strings character for character.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velbebex.Common;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;
using Xunit;

namespace GarraRio.Tests
{
	public class MeasurementManagerTests
	{
		/// <summary>A channel whose every capture is a single spike of the given height on 0 V.</summary>
		class SpikeSource : ChannelSource
		{
			/// <summary>
			/// Read inside every capture call, so changing it between ProcessCapture calls changes
			/// the maximum the next capture yields.
			/// </summary>
			public float Peak;
			/// <summary>
			/// Index of the single non-zero sample; the other 99 samples stay at 0 V, so the
			/// maximum is Peak whenever Peak is positive.
			/// </summary>
			public int At = 50;

			/// <summary>
			/// Color.Blue is the value TheGridShows… later expects in the row's header cell.
			/// </summary>
			public SpikeSource(int channel) : base(0, channel, null, Color.Blue) { }

			/// <summary>
			/// Ignores the signature and builds a fresh 100-sample array on each call, with the
			/// range 0 to 99 covering all of it.
			/// </summary>
			public override IBufferIndexSet a(CaptureSignature signature)
			{
				float[] volts = new float[100];
				volts[At] = Peak;
				return new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, 99), 0);
			}
		}

		/// <summary>
		/// A signature with no capture data; SpikeSource never reads it, so one shared instance
		/// serves every ProcessCapture call.
		/// </summary>
		static readonly CaptureSignature Capture = new CaptureSignature(null, null, null, null, DateTime.Now);

		/// <summary>
		/// Opens a new device, model and scope window on each call, so no two tests share rows,
		/// stores or statistics; the store is created with 20 and shared with the histogram
		/// collection.
		/// </summary>
		static MeasurementManager Manager()
		{
			DeviceSelectionManager devices = new DeviceSelectionManager();
			devices.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
			IDeviceModel model = devices.SelectDevice(null, false, false, null).Open().CreateModel(false);
			CaptureWindow2 window = new CaptureWindow2(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
			MeasurementStore store = new MeasurementStore(window, 20);
			return new MeasurementManager(null, null, store, new HistogramCollection(100, store), new DeviceModelSelector(window), null, null, false);
		}

		/// <summary>
		/// Formats the value through UnitValue the same way row texts are produced; for example,
		/// Volts(2) is the text a 2 V result shows.
		/// </summary>
		static string Volts(double value) => new UnitValue(value, EngineeringUnit.Volts).ToString();

		[Fact]
		public void ARowKeepsMinMaxAverageAndCountOverSuccessiveCaptures()
		{
			MeasurementManager manager = Manager();
			SpikeSource source = new SpikeSource(0);
			manager.CreateAndAdd(new Channel2(source, null, null, null, null), new MaximumMeasurement(), MeasurementScope.WholeTrace, null, true);
			Measurement row = Assert.Single(manager.GetMeasurements());
			// Peaks 1, 3, 2 give a last result of 2, a minimum of 1, a maximum of 3, an average of
			// (1 + 3 + 2) / 3 = 2 and a count of 3.
			foreach (float peak in new[] { 1f, 3f, 2f })
			{
				source.Peak = peak;
				manager.ProcessCapture(Capture);
			}
			Assert.Equal(Volts(2), row.Result);
			Assert.Equal(Volts(1), row.StatisticsMin);
			Assert.Equal(Volts(3), row.StatisticsMax);
			Assert.Equal(Volts(2), row.StatisticsAverage);
			Assert.Equal(3, row.ResultCount);

			// Besides zeroing the count, ResetStats also blanks the current result to the empty
			// string.
			manager.ResetStats();
			Assert.Equal(0, row.ResultCount);
			Assert.Equal(string.Empty, row.Result);
		}

		[Fact]
		public void BetweenRulersTheRowMeasuresOnlyTheSpanFromTheTrigger()
		{
			MeasurementManager manager = Manager();
			manager.CreateAndAdd(new Channel2(new SpikeSource(0), null, null, null, null), new MaximumMeasurement(), MeasurementScope.BetweenMarkers, null, false);
			Measurement row = manager.GetMeasurements()[0];
			float[] samples = { 0, 6, 0, 0, 4, 0, 0, 9 };
			// Trigger at sample 2, 1 ms a sample: rulers at -1 ms and +3 ms span samples 1 to 5, swapped rulers too.
			Assert.Equal(6, row.Calculate(samples, 1e-3, 2, 0.003, -0.001));
			// Rulers at +1 ms and +3 ms after the trigger at sample 2 cover samples 3 to 5 (0, 4,
			// 0), so the 6 at sample 1 drops out and the maximum is 4.
			Assert.Equal(4, row.Calculate(samples, 1e-3, 2, 0.001, 0.003));
			// With both rulers NaN the whole array counts, so the maximum is the 9 in the last
			// sample.
			Assert.Equal(9, row.Calculate(samples, 1e-3, 2, double.NaN, double.NaN));
		}

		[Fact]
		public void EditingARowRemeasuresTheLatestCaptureAfreshAndRemovingForAChannelLeavesTheOthers()
		{
			MeasurementManager manager = Manager();
			SpikeSource a = new SpikeSource(0) { Peak = 2 }, b = new SpikeSource(1) { Peak = 5 };
			Channel2 channelA = new Channel2(a, null, null, null, null), channelB = new Channel2(b, null, null, null, null);
			manager.CreateAndAdd(channelA, new MaximumMeasurement(), MeasurementScope.WholeTrace, null, false);
			// Two rows on channelA, each measured twice by the two captures below, so each starts
			// with a count of 2.
			manager.CreateAndAdd(channelA, new MaximumMeasurement(), MeasurementScope.WholeTrace, null, false);
			manager.ProcessCapture(Capture);
			manager.ProcessCapture(Capture);
			Measurement row = manager.GetMeasurements()[0];

			// Edit moves the row to channelB and restarts its statistics from the latest capture
			// alone: the count drops from 2 to 1 and the maximum becomes B's 5 V.
			manager.Edit(row, channelB, new MaximumMeasurement(), MeasurementScope.WholeTrace, null, false);
			Assert.Same(channelB, row.Channel);
			Assert.Equal(1, row.ResultCount);
			Assert.Equal(Volts(5), row.StatisticsMax);

			// Only the second row still uses channelA, so RemoveForChannel takes that row and
			// leaves the edited one.
			manager.RemoveForChannel(channelA);
			Assert.Same(row, Assert.Single(manager.GetMeasurements()));
			manager.Remove(row);
			Assert.Empty(manager.GetMeasurements());
		}

		[Fact]
		public void AChosenFontSizeReachesTheGridsCellsAndRowHeight()
		{
			// The finally block sets index 0 back whether or not the assertions pass.
			using (WindowHost pane = new WindowHost(Manager(), null))
				try
				{
					pane.ChannelLayout.SetFontSizeIndex(3);
					// Index 3 maps to a 14-point cell font.
					Assert.Equal(14f, pane.Grid.DefaultCellStyle.Font.Size);
					// The row template height must fit at least the grid's font height and stay
					// under 100 pixels.
					Assert.InRange(pane.Grid.RowTemplate.Height, pane.Grid.Font.Height, 100);
				}
				finally
				{
					pane.ChannelLayout.SetFontSizeIndex(0);
				}
		}

		[Fact]
		public void TheGridShowsARowPerMeasurementInItsChannelColourAndDeletesTheSelectedOne()
		{
			MeasurementManager manager = Manager();
			using (WindowHost pane = new WindowHost(manager, null))
			{
				// The row is added after the pane exists, so the grid has to pick it up from the
				// manager.
				manager.CreateAndAdd(new Channel2(new SpikeSource(0) { Peak = 2 }, null, null, null, null), new MaximumMeasurement(), MeasurementScope.WholeTrace, null, false);
				manager.ProcessCapture(Capture);
				DataGridViewRow row = Assert.Single(pane.Grid.Rows.Cast<DataGridViewRow>());
				Assert.Equal(Color.Blue, row.HeaderCell.Value);
				Assert.Equal(Volts(2), row.Cells["Max"].FormattedValue);
				// The Name column must be at least as wide as its formatted text measured in the
				// grid font.
				Assert.InRange(pane.Grid.Columns["Name"].Width, TextRenderer.MeasureText((string)row.Cells["Name"].FormattedValue, pane.Grid.Font).Width, 1000);
				row.Selected = true;
				// Deleting the selected grid row removes the measurement from the manager as well
				// as from the grid.
				pane.ChannelLayout.DeleteSelectedMeasurement();
				Assert.Empty(manager.GetMeasurements());
				Assert.Equal(0, pane.Grid.Rows.Count);
			}
		}
	}
}
