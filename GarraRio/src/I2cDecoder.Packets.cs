/*
 * CollectPackets finds SDA falling edges taken while SCL is high, then reads bits on each SCL rise
 * until SDA changes during a high clock. It hands each transfer to BlockingUpdate as one packet,
 * and a repeated start chains straight into the next transfer. Every path, an exception included,
 * ends with ProcessCompleted. FindBitRate works on the SCL list that CollectPackets stores and
 * does nothing until that list exists.
 */
using System;
using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Collects I2C transfers: channel 0 is the clock (SCL), channel 1 the data (SDA). A start is SDA
/// falling while SCL is high, a stop SDA rising while SCL is high; bits are read as SCL rises.
/// </summary>
partial class I2cDecoder
{
    public I2cDecoder()
    {
        __FilterFields = new List<string> { "Start", "Stop" };
    }

    public override void CollectPackets()
    {
        try
        {
            // With too little to decode, the work is still marked complete in both BlockingUpdate
            // and the decoder.
            if (PacketData == null || PacketData.Count <= 0 || ChannelCount < 2 || DecodingDependant == null)
            {
                BlockingUpdate.SetProcessCompleted();
                ProcessCompleted();
                return;
            }

            int count = SampleCount;
            __ListDataPointsForMinMaxSCL = ChannelValues(0);
            __ListDataPointsForMinMaxSDA = ChannelValues(1);
            List<float> scl = __ListDataPointsForMinMaxSCL;
            List<float> sda = __ListDataPointsForMinMaxSDA;
            SerialI2CAddressingType addressing = ((I2cDecoderSettings)DecodingDependant).AddressingType;
            int packetNumber = 1;
            int position = -1;

            // Stops when DoWork returns true or when no further SDA falling edge is found.
            while (!BlockingUpdate.DoWork())
            {
                int start = FindFallingEdge(position, count, 0, sda);
                if (start < 0)
                    break;
                position = start;
                // An SDA fall while SCL is at or below __HysteresisBelow is a data change, not a
                // start; position has already moved past it.
                if (scl[start] <= __HysteresisBelow)
                    continue;

                bool repeatedStart = true;
                while (repeatedStart)
                {
                    repeatedStart = false;
                    List<bool> bits = new List<bool>();
                    // end starts at the last sample, so a transfer cut off by the capture runs to
                    // there with ended still false.
                    int end = count - 1, firstRise = -1, lastRise = -1;
                    bool ended = false;
                    int clockFall = FindFallingEdge(start, count, 0, scl);
                    while (clockFall >= 0)
                    {
                        int rise = FindRisingEdge(clockFall, count, 0, scl);
                        if (rise < 0)
                            break;
                        int fall = FindFallingEdge(rise, count, 0, scl);
                        // With no later clock fall, SCL counts as high to the end of the capture.
                        int highEnd = fall < 0 ? count : fall;
                        bool bit = sda[rise] > __HysteresisBelow;
                        // SDA changing while SCL is high ends the transfer: a stop if it rises, a
                        // repeated start if it falls.
                        int change = bit ? FindFallingEdge(rise - 1, highEnd, 0, sda) : FindRisingEdge(rise - 1, highEnd, 0, sda);
                        if (change >= 0)
                        {
                            end = change;
                            ended = true;
                            // Only a falling SDA change, after a high bit, is a repeated start; a
                            // rise is a stop and ends the chain.
                            repeatedStart = bit;
                            break;
                        }
                        bits.Add(bit);
                        if (firstRise < 0)
                            firstRise = rise;
                        lastRise = rise;
                        clockFall = fall;
                    }

                    // For example, 9 bits with rises at samples 100 and 900 at 1 MS/s give 1e6 × 8
                    // / 800 = 10000; fewer than two rises give 0.
                    float bitRate = lastRise > firstRise ? SampleRate * (bits.Count - 1) / (lastRise - firstRise) : 0f;
                    PacketI2CBase packet = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol, addressing);
                    packet.ProcessTransfer(packetNumber, start, end, bits, ended, bitRate);
                    BlockingUpdate.AddPacket(packet);
                    packetNumber++;
                    position = end;
                    start = end;
                }
            }
            ProcessCompleted();
        }
        catch (Exception)
        {
            // The exception is discarded, and completion is still signalled.
            ProcessCompleted();
        }
    }

    private List<float> ChannelValues(int channel)
    {
        List<float> values = new List<float>(SampleCount);
        for (int i = 0; i < SampleCount; i++)
            values.Add(Value(i, channel));
        return values;
    }

    private void FindDataRates()
    {
        __HysteresisAbove = ThresholdHigh;
        __HysteresisBelow = ThresholdLow;
        // These are the standard I2C speeds: Standard, Fast, Fast-mode Plus and High-speed.
        __AvailableDataRates = new List<float> { 100000, 400000, 1000000, 3400000 };
    }

    /// <summary>
    /// The clock rate over the whole capture, from the first to the last rising edge of SCL.
    /// </summary>
    private void FindBitRate()
    {
        if (__ListDataPointsForMinMaxSCL == null)
            return;
        int first = FindRisingEdge(-1, SampleCount, 0, __ListDataPointsForMinMaxSCL);
        int last = first;
        __EdgeCount = 0;
        for (int rise = first; rise >= 0; rise = FindRisingEdge(rise, SampleCount, 0, __ListDataPointsForMinMaxSCL))
        {
            last = rise;
            __EdgeCount++;
        }
        // For example, rises at 0 and 1000 with 9 between at 1 MS/s give 1e6 × 10 / 1000 = 10000;
        // with no rise the loop never runs and the rate is 0.
        __CalculatedBitRate = last > first ? (int)(SampleRate * (__EdgeCount - 1) / (last - first)) : 0;
    }
}
