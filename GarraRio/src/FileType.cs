/// <summary>
/// Kinds of file the program reads and writes; Basic and Extended are the two data file layouts.
/// </summary>
internal enum FileType
{
    Waveform,
    Settings,
    Csv,
    Txt,
    Png,
    Gif,
    Bmp,
    Mat,
    Maths,
    Reference,
    Xls,
    Basic,
    Extended
}
