/*
 * Finds the frequency peaks of each captured channel. Analyze holds syncRoot while it sets up one
 * real FFT, sized from the first channel with data. For every channel with data, ComputeMagnitudes
 * windows and transforms the samples, FindPeaks picks peaks from the magnitudes, and the peaks are
 * stored in results. It then frees the FFT, marks results ready and raises Completed. fftSpec and
 * fftOrder carry the FFT setup between these calls, so AllocateFft must run before
 * ComputeMagnitudes.
 */
using System;

using ipp;

unsafe partial class FftAnalyzer
{
    private readonly PeakResults results;
    private IppsFFTSpec_R_16s* fftSpec;
    private int fftOrder;
    private readonly object syncRoot;

    private void AllocateFft()
    {
        // Sets up only when no spec is held. FreeFft clears the pointer, so the next Analyze sets
        // up again. fftOrder rounds log2 of the sample count up: 1000 samples give about 9.97, so
        // order 10 and an FFT of 1024.
        if (fftSpec == null)
        {
            var sampleCount = 0;
            for (int channelCount = captureData.NumChannels, channel = 0; channel < channelCount; channel++)
            {
                if (captureData.ChannelHasData(channel))
                {
                    sampleCount = captureData.SingleValues[channel].Length;
                    break;
                }
            }

            // fixed pins the fftSpec field so its address can be passed to the allocation call and
            // filled by it.
            fixed (IppsFFTSpec_R_16s** spec = &fftSpec)
            {
                fftOrder = (int)Math.Ceiling(Math.Log(sampleCount, 2d));
                sp.Velbebex_ippsFFTInitAlloc_R_16s(spec, fftOrder, 1, IppHintAlgorithm.ippAlgHintFast);
            }    
        }
    }

    private void FreeFft()
    {
        if (fftSpec != null)
        {
            sp.Velbebex_ippsFFTFree_R_16s(fftSpec);
            fftSpec = null;
        }
    }

    private FrequencyPeak[] FindPeaks(short[] magnitudes)
    {
        float binWidth = results.GetSettings().GetMaxFrequency() / magnitudes.Length;
        short threshold = -1;

        fixed (short* data = &magnitudes[0])
        {
            short mean;
            sp.Velbebex_ippsMean_16s_Sfs(data, magnitudes.Length, &mean, 0);

            short max;
            sp.Velbebex_ippsMax_16s(data, magnitudes.Length, &max);
            // Peaks are sought only when the highest bin exceeds five times the mean. The
            // threshold is then the largest of half the maximum, five times the mean, and 8. For
            // mean 10 and max 100 it is 50. Otherwise it stays -1 and no peaks are returned.
            if (max > 5 * mean)
            {
                threshold = (short)(max / 2);
                threshold = (short)Math.Max((int)threshold, 5 * mean);
                threshold = Math.Max(threshold, (short)8);
            }
        }
        {
            var peaks = new System.Collections.Generic.List<FrequencyPeak>();
            if (threshold > -1)
            {
                bool inPeak = false;
                int peakIndex = 0;
                short peakValue = 0;

                // Each run of consecutive bins at or above the threshold gives one peak, at the
                // run's first highest bin, reported at binWidth times that index. With threshold
                // 50, bins 10, 60, 80, 70, 20 give one peak at bin 2 of height 80.
                for (int i = 0; i < magnitudes.Length; i++)
                {
                    if (inPeak)
                    {
                        if (magnitudes[i] >= threshold)
                        {
                            if (magnitudes[i] > peakValue)
                            {
                                peakValue = magnitudes[i];
                                peakIndex = i;
                            }
                        }
                        else
                        {
                            inPeak = false;
                            peaks.Add(new FrequencyPeak(binWidth * peakIndex, peakValue));
                        }
                    }
                    else if (magnitudes[i] >= threshold)
                    {
                        inPeak = true;
                        peakValue = magnitudes[i];
                        peakIndex = i;
                    }
                }

                // Closes a run that reaches the last bin.
                if (inPeak)
                {
                    peaks.Add(new FrequencyPeak(binWidth * peakIndex, peakValue));
                }
            }
            return peaks.ToArray();
        }
    }

    private short[] ComputeMagnitudes(short[] samples)
    {
        short[] padded = samples;
        int fftLength = 1 << this.fftOrder;
        int padding = fftLength - samples.Length;
        // A shorter or equal input is copied into a zero-filled array of exactly fftLength. A
        // longer one is used as it is.
        if (padding >= 0)
        {
            padded = new short[fftLength];
            Array.Copy(samples, 0, padded, 0, samples.Length);
        }

        fixed (short* data = &padded[0])
        {
            // Windows a copy unless the samples are longer than the FFT length.
            sp.Velbebex_ippsWinHamming_16s_I(data, samples.Length);
        }

        {
            // For an FFT length of 1024, the spectrum holds 513 complex values and 512 magnitudes
            // are kept, so the highest bin is not included.
            var magnitudes = new short[padded.Length >> 1];

            {
                var spectrum = new Ipp16sc[(padded.Length >> 1) + 1];
                fixed (short* input = &padded[0])
                {
                    fixed (Ipp16sc* output = &spectrum[0])
                    {
                        fixed (short* magnitude = &magnitudes[0])
                        {
                            sp.Velbebex_ippsFFTFwd_RToCCS_16s_Sfs(input, (short*)output, this.fftSpec, 0, null);
                            sp.Velbebex_ippsMagnitude_16sc_Sfs(spectrum, magnitude, magnitudes.Length, 0);
                        }
                    }
                }
                return magnitudes;
            }
        }
    }

    private void Analyze(object state)
    {
        int channelCount, channel;
        short[] magnitudes;
        FrequencyPeak[] peaks;

        lock (this.syncRoot)
        {
            this.AllocateFft();
            for (channelCount = this.captureData.NumChannels, channel = 0; channel < channelCount; channel++)
            {
                if (this.captureData.ChannelHasData(channel))
                {
                    magnitudes = this.ComputeMagnitudes(this.captureData.SingleValues[channel]);
                    peaks = this.FindPeaks(magnitudes);
                    this.results.SetChannelPeaks(channel, peaks);
                }
            }

            this.FreeFft();
            this.results.SetIsReady(true);
            // Completed is raised while syncRoot is still held.
            if (this.Completed != null)
            {
                this.Completed();
            }
        }
    }
}
