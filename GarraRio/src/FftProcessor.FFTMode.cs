internal partial class FftProcessor
{
  #region FFTMode enum
  //!
  //! This enum defines all FFT display modes
  //!
  internal enum FFTMode
  {
    Magnitude, //!< FFT is magnitude
    Average,   //!< Accumulate average FFT results 
    PeakHold,  //!< Accumulate peak FFT results
    Phase      //!< FFT is phase
  };
  #endregion
}
