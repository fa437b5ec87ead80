/*
 * Checks the numeric input controls: DoubleSpinner clamping, stepping and list mode, IntSpinner
 * parsing typed text, the key filter of a numeric DecoratedTextBox, and EngineeringValueBox taking
 * a value with a prefix. Most steps go through Do, the automation entry point that takes a command
 * name and an optional text argument and returns false for a command it refuses. Key filtering is
 * checked by calling the private key handler through reflection.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GarraRio.Tests
{
    public class ControlsSpinnerTests
    {
        [Fact]
        public void SpinnerClampsToItsRange()
        {
            var spinner = new DoubleSpinner(new ValueRange<double>(0.0, 10.0));
            // Values outside the range are pulled to the nearest bound: 20 becomes 10 and -5
            // becomes 0.
            spinner.Value = 20;
            Assert.Equal(10, spinner.Value);
            spinner.Value = -5;
            Assert.Equal(0, spinner.Value);
            Assert.True(spinner.Do("Range", out string range));
            Assert.Equal("[0 .. 10]", range);
        }

        [Fact]
        public void SpinnerStepsByDeltaTimesTheCount()
        {
            var spinner = new DoubleSpinner(new ValueRange<double>(0.0, 10.0)) { Delta = 2 };
            Assert.True(spinner.Do("increment"));
            // Command names ignore case and surrounding spaces. The count defaults to 1, so 2 + 3
            // × 2 = 8.
            Assert.True(spinner.Do(" Increment ", "3"));
            Assert.Equal(8, spinner.Value);
            // A count of 0 is refused and the value stays at 8.
            Assert.False(spinner.Do("increment", "0"));
            spinner.Do("increment");
            // 8 + 2 reaches the top bound, 10.
            Assert.Equal(10, spinner.Value);
            Assert.False(spinner.Do("explode"));
        }

        [Fact]
        public void SpinnerInListModeSnapsAndStepsThroughTheItems()
        {
            var spinner = new DoubleSpinner(new ValueRange<double>(0.0, 100.0));
            spinner.Value = 7;
            spinner.List = new ReadOnlyCollection<double>(new[] { 1.0, 2.0, 5.0, 10.0 });
            // Setting the list snaps the value to an item: 7 becomes 10 and 3 becomes 5, so a
            // value between items moves to the larger one.
            Assert.Equal(10, spinner.Value);
            spinner.Value = 3;
            Assert.Equal(5, spinner.Value);
            // In list mode a step moves one item, not Delta. Five steps up from 5 stop at the last
            // item, 10.
            spinner.Do("increment", "5");
            Assert.Equal(10, spinner.Value);
            spinner.Do("decrement", "2");
            // Two items down from 10 is 2, and five down from 2 stops at the first item, 1.
            Assert.Equal(2, spinner.Value);
            spinner.Do("decrement", "5");
            Assert.Equal(1, spinner.Value);
        }

        [Fact]
        public void IntSpinnerParsesTypedText()
        {
            var spinner = new IntSpinner();
            Assert.True(spinner.Do("value", "7"));
            Assert.Equal(7, spinner.Value);
            // Text that doesn't parse is refused and the value stays 7.
            Assert.False(spinner.Do("value", "seven"));
            spinner.Do("decrement");
            Assert.Equal(6, spinner.Value);
        }

        private static bool Refuses(DecoratedTextBox box, char key)
        {
            var e = new KeyPressEventArgs(key);
            // The sender is null. Handled set to true means the box discarded the key.
            typeof(DecoratedTextBox).GetMethod("OnTextBoxKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { null, e });
            return e.Handled;
        }

        [Fact]
        public void NumericBoxRefusesLettersUnlessItsOwnerAllowsThem()
        {
            var plain = new DecoratedTextBox();
            plain.SetNumericOnly(true);
            Assert.True(Refuses(plain, 'a'));
            Assert.False(Refuses(plain, '5'));
            var engineering = new EngineeringValueBox { Value = new EngineeringValue(2, new UnitSymbols("volts", "V")) };
            var box = (DecoratedTextBox)typeof(EngineeringValueBox).GetMethod("GetTextBox", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engineering, null);
            // The owning engineering box allows unit and prefix letters such as m and V, but not
            // other letters like x.
            Assert.False(Refuses(box, 'm'));
            Assert.False(Refuses(box, 'V'));
            Assert.False(Refuses(box, '5'));
            Assert.True(Refuses(box, 'x'));
        }

        [Fact]
        public void EngineeringBoxTakesAMagnitudeAndKeepsItsUnit()
        {
            var box = new EngineeringValueBox { Value = new EngineeringValue(2, new UnitSymbols("volts", "V")) };
            Assert.True(box.Do("value", "5 mV"));
            // "5 mV" is read as 0.005 V, and the box keeps its own unit.
            Assert.Equal(0.005f, box.Value.Value, 6);
            Assert.Equal("V", box.Value.Units.Name);
            Assert.False(box.Do("value", "five"));
        }
    }
}
