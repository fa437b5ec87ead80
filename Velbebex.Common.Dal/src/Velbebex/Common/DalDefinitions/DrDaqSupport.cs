/*
 * Wraps a DrDaq logger's native driver behind the DeviceHandle3 contract. CreateDevice opens the
 * unit by serial number and stores the handle, which every later call passes back; CloseUnit
 * releases it. Almost every method forwards to NativeLoggerDriver and routes the returned status
 * through Check, so any status other than Ok reaches callers as an InvalidOperationException
 * rather than a code. Ping is the one call that never throws and reports failure as false.
 * CreateDevice must run before any other member, because handle stays zero until OpenUnit assigns
 * it.
 */
using System;
using System.Collections.Generic;
using ScopeDriver;
using Velbebex.Common.Dal;

namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// Handle of a DrDaq logger: each call goes to its native driver.
    /// </summary>
    public class DrDaqSupport : DeviceHandle3
    {
        /// <summary>
        /// Assigned by OpenUnit in CreateDevice and passed to every later native call; zero until
        /// then.
        /// </summary>
        private short handle;

        public DrDaqSupport(DeviceIdentity identity) : base(identity)
        {
        }

        /// <summary>
        /// Turns a non-Ok native status into an exception that carries the numeric code, so callers
        /// never get a failed result back silently.
        /// </summary>
        private static void Check(int status)
        {
            if (status != NativeLoggerDriver.Ok)
            {
                throw new InvalidOperationException("Driver call failed: " + status);
            }
        }

        protected override IDevice CreateDevice()
        {
            // If the open fails, Check throws here, so no DrDaqDriver is built for a unit that did
            // not open.
            Check(NativeLoggerDriver.OpenUnit(Identity.SerialNumber, out handle));
            return new DrDaqDriver(this);
        }

        protected override void CloseUnit()
        {
            // The close status is not passed through Check, so closing never throws.
            NativeLoggerDriver.CloseUnit(handle);
        }

        /// <summary>
        /// Each array the driver fills holds min, max and range code. For example, {-1.0, 1.0, 3.0}
        /// becomes key ChannelConfig(-1, 1) with value 3.
        /// </summary>
        public override Dictionary<ChannelConfig, short> GetChannelRanges(short channel)
        {
            List<float[]> ranges = new List<float[]>();
            Check(NativeLoggerDriver.GetChannelRanges(handle, channel, ranges));
            Dictionary<ChannelConfig, short> result = new Dictionary<ChannelConfig, short>();
            foreach (float[] range in ranges)
            {
                // The indexer overwrites rather than throwing, so if two entries give equal
                // ChannelConfig keys, the later one wins. The code is cast from float, so any
                // fraction is truncated.
                result[new ChannelConfig(range[0], range[1])] = (short)range[2];
            }
            return result;
        }

        public override void SetChannel(short channel, bool enabled, short rangeCode)
        {
            Check(NativeLoggerDriver.SetChannel(handle, channel, enabled, rangeCode));
        }

        public override short GetSingleValue(short channel)
        {
            short value;
            Check(NativeLoggerDriver.GetSingleValue(handle, channel, out value));
            return value;
        }

        public override void RunBlock(short[] channels, int numSamples, uint intervalUs)
        {
            Check(NativeLoggerDriver.RunBlock(handle, channels, numSamples, intervalUs));
        }

        public override bool IsReady()
        {
            bool ready;
            Check(NativeLoggerDriver.IsReady(handle, out ready));
            return ready;
        }

        public override short[][] GetValues()
        {
            short[][] values;
            Check(NativeLoggerDriver.GetValues(handle, out values));
            return values;
        }

        public override short[][] GetLatestValues()
        {
            short[][] values;
            Check(NativeLoggerDriver.GetLatestValues(handle, out values));
            return values;
        }

        public override void Stop()
        {
            Check(NativeLoggerDriver.Stop(handle));
        }

        public override bool Ping()
        {
            // Compares the status directly instead of using Check, so an unreachable unit gives
            // false rather than an exception.
            return NativeLoggerDriver.Ping(handle) == NativeLoggerDriver.Ok;
        }

        public override void SetDigitalOutput(short line, bool high)
        {
            Check(NativeLoggerDriver.SetDigitalOutput(handle, line, high));
        }

        public override void SetPwm(short line, int dutyCycle)
        {
            Check(NativeLoggerDriver.SetPwm(handle, line, dutyCycle));
        }

        public override void SetLed(bool enabled, System.Drawing.Color colour)
        {
            // Only the red, green and blue components are sent; the colour's alpha is dropped.
            Check(NativeLoggerDriver.SetLed(handle, enabled, colour.R, colour.G, colour.B));
        }
    }
}
