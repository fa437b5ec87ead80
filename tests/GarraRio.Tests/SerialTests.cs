/*
 * Builds ideal two-level waveforms for UART, CAN, SPI, I2C and LIN, decodes them, and checks the
 * decoded fields, error flags, settings handling, filtering and packet tables. Wave turns each bit
 * character into Spb equal samples. Decode sets up a decoder at 1 / (Spb × Interval) = 100 kbit/s
 * with a 1.65 V threshold and decodes from sample 0. Other tests go through a channel's DataCache
 * instead: they choose a protocol, set the interval and hysteresis, decode, and read packets back
 * from the return value, the PacketsUpdated event or a PacketTableModel, which fills in the
 * background and is polled by WaitForTable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velbebex.GarraRio.SerialDecoding;
using Xunit;

public class SerialTests
{
    const int Spb = 10;           // samples per bit
    const float Interval = 1e-6f; // 1 us per sample: 100 kbit/s

    // One sample run per bit character: '1' = 3.3 V, '0' = 0 V.
    static float[] Wave(string bits, int spb = Spb)
    {
        // For example, "10" with spb 10 gives ten 3.3 V samples, then ten 0 V ones.
        return bits.SelectMany(b => Enumerable.Repeat(b == '1' ? 3.3f : 0f, spb)).ToArray();
    }

    static List<SerialPacket> Decode(string protocol, DecoderSettingsBase settings, params float[][] channels)
    {
        // Set by reflection, since DecoderSettingsBase is the only settings type Decode knows of.
        settings.GetType().GetProperty("BitRate").SetValue(settings, 1f / (Spb * Interval), null);
        PacketDecoderBase decoder = DecoderFactory.CreateDecoder(protocol);
        decoder.UpdateSettings(settings);
        // The 1.65 V threshold is midway between the 0 V and 3.3 V levels; the 0.2 matches the
        // hysteresis that the DataCache tests set.
        decoder.LoadSamples(channels, Interval, 1.65f, 0.2f, false);
        decoder.CreateColumnProperties();
        return decoder.Decode(0);
    }

    static Channel2 Channel(int index = 0) => new Channel2(new ChannelSource(0, index, null, System.Drawing.Color.Blue), null, null, null, null);

    static string Field(SerialPacket p, string name) => p.PacketInfo.GetPropertyContentBasedOnDataProperty(name);

    static string Uart(int value, bool evenParity)
    {
        // Data bits go least significant first: 0x48 gives "00010010".
        string data = new string(Enumerable.Range(0, 8).Select(i => (value >> i & 1) == 1 ? '1' : '0').ToArray());
        int ones = data.Count(c => c == '1');
        // The frame is a start 0, eight data bits, parity, then a stop 1. The parity bit is 1 when
        // the count of ones is odd and evenParity is true, or even and evenParity is false. So
        // passing false to an even-parity decoder gives a wrong bit: 0x69 has four ones and gets
        // 1.
        return "0" + data + ((ones % 2 == 1) == evenParity ? "1" : "0") + "1";
    }

    [Fact]
    public void UartBytesWithEvenParityDecodeAndAWrongParityIsFlagged()
    {
        var settings = (UartDecoderSettings)DecoderFactory.CreateSettings("RS232/UART", Channel(), new ChannelStore());
        settings.Parity = SerialUARTParityDefinition.EvenParity;
        // The 0x69 byte is built with the wrong parity, so only the second packet reports an
        // error.
        var packets = Decode("RS232/UART", settings, Wave("111" + Uart(0x48, true) + "11" + Uart(0x69, false) + "111"));
        Assert.Equal(new[] { "48", "69" }, packets.Select(p => Field(p, "DATA")));
        Assert.Equal("-", Field(packets[0], "Error"));
        Assert.Equal("Parity error", Field(packets[1], "Error"));
    }

    // CAN bits (logical, 1 = recessive) of a standard data frame, stuffed, with CRC; ack dominant.
    static string CanFrame(int id, byte[] data, bool ack = true, bool badCrc = false)
    {
        // Start of frame is a dominant 0. Then come the 11-bit ID, most significant bit first,
        // three 0 bits for the RTR, IDE and r0 of a standard data frame, the 4-bit length, and the
        // data bytes, most significant bit first.
        var bits = new List<int> { 0 };
        for (int k = 10; k >= 0; k--) bits.Add(id >> k & 1);
        bits.AddRange(new[] { 0, 0, 0 });
        for (int k = 3; k >= 0; k--) bits.Add(data.Length >> k & 1);
        foreach (byte b in data) for (int k = 7; k >= 0; k--) bits.Add(b >> k & 1);
        int crc = 0;
        // CAN's CRC-15, starting from zero: each bit is XORed with the register's top bit, and
        // when that gives 1 the shifted register is XORed with 0x4599.
        foreach (int b in bits) { int fb = b ^ (crc >> 14 & 1); crc = (crc << 1) & 0x7FFF; if (fb == 1) crc ^= 0x4599; }
        // Flipping the lowest CRC bit makes the frame's check fail.
        if (badCrc) crc ^= 1;
        for (int k = 14; k >= 0; k--) bits.Add(crc >> k & 1);
        var stuffed = new System.Text.StringBuilder(); int run = 0, last = -1;
        foreach (int b in bits)
        {
            // After five equal bits a complement bit is inserted, and it counts as the first bit
            // of a new run, so a stuffed bit can itself begin the next five.
            stuffed.Append(b); run = b == last ? run + 1 : 1; last = b;
            if (run == 5) { stuffed.Append(1 - b); last = 1 - b; run = 1; }
        }
        // CRC delimiter, ACK slot (0 when acknowledged), ACK delimiter and seven end-of-frame
        // bits, all recessive except the ACK.
        return stuffed + "1" + (ack ? "0" : "1") + "1" + "1111111";
    }

    [Fact]
    public void CanLowFramesGiveIdAndDataAndABadCrcIsFlagged()
    {
        string idle = new string('1', 12);
        var settings = DecoderFactory.CreateSettings("CAN Low", Channel(), new ChannelStore());
        var packets = Decode("CAN Low", settings,
            Wave(idle + CanFrame(0x123, new byte[] { 0x11, 0x22 }) + "111" + CanFrame(0x7F0, new byte[] { 0xAB }, badCrc: true) + idle));
        // Interframe packets are dropped so that only the two data frames are compared.
        var frames = packets.Where(p => p.Frame != "Interframe").ToList();
        Assert.Equal(new[] { "123", "7F0" }, frames.Select(p => Field(p, "ID")));
        Assert.Equal("11 22", Field(frames[0], "DATA"));
        Assert.Equal("-", Field(frames[0], "Error"));
        Assert.Equal("CRC Error", Field(frames[1], "Error"));
    }

    [Fact]
    public void SpiBytesAreReadOnTheClockEdgeWhileChipSelectIsActive()
    {
        string data = "", clock = "", cs = "1";
        foreach (byte b in new byte[] { 0x9A, 0x01 })
            for (int k = 7; k >= 0; k--) { char bit = (b >> k & 1) == 1 ? '1' : '0'; data += new string(bit, 2); clock += "01"; cs += "00"; }
        var settings = (SpiDecoderSettings)DecoderFactory.CreateSettings("SPI", Channel(), new ChannelStore());
        settings.IsSecondaryEnabled = true;
        settings.BitOrder = SerialBitOrdering.MSB;
        // The channels are passed as data, clock, chip select.
        var packets = Decode("SPI", settings, Wave("0" + data + "0"), Wave("0" + clock + "0"), Wave(cs + "1"));
        Assert.Equal("9A 01", Field(Assert.Single(packets), "DATA"));
    }

    [Fact]
    public void ChoosingAProtocolForAChannelDecodesItsCaptures()
    {
        DataCache cache = new ChannelStore().GetDataCache(Channel(), true);
        cache.SetProtocol("RS232/UART");
        ((UartDecoderSettings)cache.Settings).BitRate = 1f / (Spb * Interval);
        cache.SampleInterval = Interval;
        cache.Hysteresis = 0.2f;
        List<SerialPacket> raised = null;
        cache.PacketsUpdated += (c, p) => raised = p;
        cache.Decode(new[] { Wave("11" + Uart(0x5A, false) + "11") }, 0);
        Assert.Equal("5A", Field(Assert.Single(raised), "DATA"));
    }

    static string[] Bytes(List<SerialPacket> packets) => packets.Select(p => Field(p, "DATA")).ToArray();

    [Fact]
    public void UartDecodesAtTheBaudRateAndThresholdOnlyOnceTheyAreAcceptedInTheSettings()
    {
        DataCache cache = new ChannelStore().GetDataCache(Channel(), true);
        cache.SetProtocol("RS232/UART");
        cache.SampleInterval = Interval;
        cache.Hysteresis = 0.2f;
        // A 100 kbaud frame between 5 V and 8.3 V: the defaults (9600 baud, 1.65 V) find no byte in it.
        float[][] frame = { Wave("11" + Uart(0x5A, false) + "11").Select(v => v + 5f).ToArray() };
        foreach (bool accepted in new[] { false, true })
        {
            System.Windows.Forms.Control panel = cache.BeginSettings();
            panel.Controls.Find("_bitRate", true)[0].Text = "100000";
            panel.Controls.Find("_threshold", true)[0].Text = "6.65";
            Assert.Empty(cache.Decode(frame, 0));
            cache.EndSettings(accepted);
        }
        Assert.Equal(new[] { "5A" }, Bytes(cache.Decode(frame, 0)));
        cache.Dispose();
    }

    [Fact]
    public void SpiDecodesOnceItsClockChannelIsSetInTheSettings()
    {
        Channel2 data = Channel(0), other = Channel(1), clock = Channel(2);
        ChannelStore store = new ChannelStore();
        // Replaces the private channel list so that the store offers exactly these three channels.
        typeof(ChannelStore).GetField("availableChannels", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(store, new System.Func<Channel2[]>(() => new[] { data, other, clock }));
        DataCache cache = store.GetDataCache(data, true);
        cache.SetProtocol("SPI");
        cache.SampleInterval = Interval;
        cache.Hysteresis = 0.2f;
        string bits = "", ticks = "";
        // Two characters per data bit and a "01" clock per bit, as in the earlier SPI test.
        for (int k = 7; k >= 0; k--) { char bit = (0x5A >> k & 1) == 1 ? '1' : '0'; bits += new string(bit, 2); ticks += "01"; }
        var waves = new Dictionary<Channel2, float[]> { { data, Wave("0" + bits + "0") }, { other, Wave(new string('0', 18)) }, { clock, Wave("0" + ticks + "0") } };
        // Sources come from the cache in its current order, so a changed clock channel changes
        // which wave is fed in.
        System.Func<List<SerialPacket>> decode = () => cache.Decode(cache.GetSources().Select(c => waves[c]).ToArray(), 0);
        // The clock starts as the first other channel, which is idle.
        Assert.DoesNotContain("5A", Bytes(decode()));
        System.Windows.Forms.Control panel = cache.BeginSettings();
        // "C" is taken as the third channel, which carries the clock.
        panel.Controls.Find("clockTextBox", true)[0].Text = "C";
        cache.EndSettings(true);
        Assert.Equal(new[] { "5A" }, Bytes(decode()));
        cache.Dispose();
    }

    [Fact]
    public void SpiWordSettingsEditedBeforeAClockIsPickedAreKept()
    {
        var settings = (SpiDecoderSettings)DecoderFactory.CreateSettings("SPI", Channel(), new ChannelStore());
        var presenter = new SerialSpiPresenter(settings);
        presenter.SettingsModel.SetWordLength(16);
        // Picking a clock after the word length is set must keep the 16-bit words.
        presenter.SetSelectedItem(Channel(2));
        Assert.True(presenter.g());
        Assert.Equal(16, settings.NumBits);
    }

    [Fact]
    public void ChoosingAProtocolShowsTheChannelsPacketTableBelowTheGraph()
    {
        ChannelStore store = new ChannelStore();
        var host = new Velbebex.GarraRio.ViewportHost2(store);
        var graph = new System.Windows.Forms.Control();
        new System.Windows.Forms.Control().Controls.Add(graph);
        host.AddControl(graph, false);
        DataCache cache = store.GetDataCache(Channel(), true);
        cache.SetProtocol("CAN Low");
        // Choosing a protocol adds the cache to the host's lower pane.
        Assert.True(((LowerSection)host.GetPane()).ContainsItem(cache));
    }

    [Fact]
    public void CanDecoderRefusesSettingsOfAnotherProtocol()
    {
        var uart = DecoderFactory.CreateSettings("RS232/UART", Channel(), new ChannelStore());
        // UART settings handed to the CAN decoder fail to cast.
        Assert.Throws<System.InvalidCastException>(() => DecoderFactory.CreateDecoder("CAN Low").UpdateSettings(uart));
    }

    // I2C: SCL and SDA bit strings at half-bit resolution, built from a list of (start, bytes, stop).
    static void I2cWrite(byte[] bytes, bool[] acks, out string scl, out string sda)
    {
        // Each data bit is four characters: SCL goes 0011 while SDA stays steady, so SDA settles
        // while SCL is low. START is SDA falling while SCL stays high ("1100" under "1111").
        var c = new System.Text.StringBuilder("1111"); var d = new System.Text.StringBuilder("1100");
        void Bit(bool b) { c.Append("0011"); d.Append(b ? "1111" : "0000"); }
        for (int i = 0; i < bytes.Length; i++)
        {
            for (int k = 7; k >= 0; k--) Bit((bytes[i] >> k & 1) == 1);
            // ACK is SDA low in the ninth bit, so an acknowledged byte sends 0 there.
            Bit(!acks[i]);
        }
        // STOP is SCL rising, then SDA rising while SCL is high; both lines then idle high.
        c.Append("0111"); d.Append("0001");
        c.Append("1111"); d.Append("1111");
        scl = c.ToString(); sda = d.ToString();
    }

    [Fact]
    public void I2cTransfersGiveAddressDataAndANackedAddressIsAnError()
    {
        // 0x50 << 1 is 0xA0, a write to address 0x50; 0x21 << 1 | 1 is 0x43, a read from 0x21
        // whose address is not acknowledged.
        I2cWrite(new byte[] { 0x50 << 1, 0xA5, 0x3C }, new[] { true, true, true }, out string scl1, out string sda1);
        I2cWrite(new byte[] { 0x21 << 1 | 1 }, new[] { false }, out string scl2, out string sda2);
        var settings = DecoderFactory.CreateSettings("I2C", Channel(), new ChannelStore());
        var packets = Decode("I2C", settings, Wave(scl1 + scl2, 5), Wave(sda1 + sda2, 5));
        Assert.Equal(2, packets.Count);
        Assert.Equal(new[] { "50", "Write", "A5 3C", "ACK ACK ACK", "Data" },
            new[] { "Address", "ReadWrite", "DATA", "Ack", "Frame" }.Select(n => Field(packets[0], n)));
        Assert.Equal(new[] { "21", "Read", "Error" }, new[] { "Address", "ReadWrite", "Frame" }.Select(n => Field(packets[1], n)));
    }

    /// <summary>
    /// Like a UART byte without parity: a start 0, data least significant first, then a stop 1.
    /// </summary>
    static string LinByte(int value) => "0" + new string(Enumerable.Range(0, 8).Select(i => (value >> i & 1) == 1 ? '1' : '0').ToArray()) + "1";

    [Fact]
    public void LinFrameGivesIdDataAndChecksumAndABadChecksumIsFlagged()
    {
        // ID 0x10 has protected identifier 0x50; classic checksum of 01 02 is FC.
        string header = "111" + new string('0', 13) + "1" + LinByte(0x55) + LinByte(0x50);
        var settings = (LinDecoderChannel)DecoderFactory.CreateSettings("LIN", Channel(), new ChannelStore());
        settings.Checksum = SerialLINChecksum.Classic;
        // The second frame sends 01 with FD, but the classic checksum of 01 alone is its inverse,
        // FE.
        var packets = Decode("LIN", settings, Wave(header + LinByte(0x01) + LinByte(0x02) + LinByte(0xFC) + "1111" + header + LinByte(0x01) + LinByte(0xFD) + "1111"));
        Assert.Equal(2, packets.Count);
        Assert.Equal(new[] { "10", "01 02", "FC", "-" }, new[] { "FrameIDBits", "DATA", "Checksum", "Error" }.Select(n => Field(packets[0], n)));
        Assert.Equal("Checksum error", Field(packets[1], "Error"));
    }

    [Fact]
    public void LinAutoDetectionShowsItsStatusOnThePanelsStatusLine()
    {
        var model = new AutoDetectionViewModel((LinDecoderChannel)DecoderFactory.CreateSettings("LIN", Channel(), new ChannelStore()));
        model.Start();
        Assert.Equal(Velbebex.GarraRio.Properties.Resources.AutoDetecting + " " + Velbebex.GarraRio.Properties.Resources.PleaseWait, model.Controller.StatusView.Text);
    }

    [Fact]
    public void PacketListFilterKeepsOnlyMatchingRows()
    {
        var settings = (UartDecoderSettings)DecoderFactory.CreateSettings("RS232/UART", Channel(), new ChannelStore());
        settings.Parity = SerialUARTParityDefinition.EvenParity;
        var packets = Decode("RS232/UART", settings, Wave("11" + Uart(0x41, true) + Uart(0x42, true) + Uart(0x41, true) + "11"));
        var list = new FilterableBindingList<PacketUARTBaseDefinition>();
        foreach (var p in packets) list.Add((PacketUARTBaseDefinition)p.PacketInfo);
        // Each entry maps a column to an operator and its values; packet numbers start at 1, so
        // packets 1 and 3 hold 41.
        list.ApplyFilter(new Dictionary<string, DictionaryEntry> { { "DATA", new DictionaryEntry("AND", new[] { "41" }) } });
        Assert.Equal(new[] { "1", "3" }, list.Select(r => r.PacketNumber));
        // both values match "41", yet packet 1 fails the packet number
        list.ApplyFilter(new Dictionary<string, DictionaryEntry> { { "DATA", new DictionaryEntry("AND", new[] { "4", "41" }) }, { "PacketNumber", new DictionaryEntry("AND", new[] { "3" }) } });
        Assert.Equal(new[] { "3" }, list.Select(r => r.PacketNumber));
        list.ApplyFilter(new Dictionary<string, DictionaryEntry>());
        // An empty filter set leaves the list as the last filter left it.
        Assert.Equal(new[] { "3" }, list.Select(r => r.PacketNumber));
    }
    static void WaitForTable(PacketTableModel table, int rows)
    {
        // Polls every 10 ms, for up to 2 s, until the last expected row has DATA; on a timeout it
        // returns and the asserts fail.
        for (int i = 0; i < 200 && table.GetCellValue(rows - 1, "DATA") == string.Empty; i++) System.Threading.Thread.Sleep(10);
    }

    [Fact]
    public void PacketTableShowsTheCachedPacketsAndItsColumnFilterKeepsMatchingOnes()
    {
        DataCache cache = new ChannelStore().GetDataCache(Channel(), true);
        cache.SetProtocol("RS232/UART");
        ((UartDecoderSettings)cache.Settings).BitRate = 1f / (Spb * Interval);
        cache.SampleInterval = Interval;
        cache.Hysteresis = 0.2f;
        cache.Decode(new[] { Wave("11" + Uart(0x41, false) + Uart(0x42, false) + Uart(0x41, false) + "11") }, 0);
        PacketTableModel table = cache.ScopeView();
        table.ReloadPackets();
        table.RebuildFromCache();
        WaitForTable(table, 3);
        Assert.Equal(new[] { "41", "42", "41" }, Enumerable.Range(0, 3).Select(r => table.GetCellValue(r, "DATA")));
        // The spec gives the column, operator and value in brackets, separated by $.
        table.SetFilterSpec("[DATA$AND$42]");
        Assert.Equal("42", table.GetCellValue(0, "DATA"));
        // With one matching row, row 1 reads as empty.
        Assert.Equal(string.Empty, table.GetCellValue(1, "DATA"));
        table.Shutdown();
    }

    [Fact]
    public void RowsDecodedBeforeTheProtocolChangedDoNotReachTheNewProtocolsTable()
    {
        DataCache cache = new ChannelStore().GetDataCache(Channel(), true);
        cache.SetProtocol("CAN Low");
        cache.Settings.GetType().GetProperty("BitRate").SetValue(cache.Settings, 1f / (Spb * Interval), null);
        cache.SampleInterval = Interval;
        cache.Hysteresis = 0.2f;
        List<SerialPacket> can = cache.Decode(new[] { Wave(new string('1', 12) + CanFrame(0x123, new byte[] { 0x11 }) + "111") }, 0);
        PacketTableModel table = cache.ScopeView();
        // The switch makes the UART lists; the CAN rows posted before it come in after.
        cache.SetProtocol("RS232/UART");
        ((UartDecoderSettings)cache.Settings).BitRate = 1f / (Spb * Interval);
        table.ReloadPackets();
        table.EnqueuePackets(can);
        cache.Decode(new[] { Wave("11" + Uart(0x5A, false) + "11") }, 0);
        table.RebuildFromCache();
        WaitForTable(table, 1);
        // Only the UART byte appears in row 0: the CAN rows enqueued after the switch are kept
        // out.
        Assert.Equal("5A", table.GetCellValue(0, "DATA"));
        table.Shutdown();
    }

    /// <summary>A CAN row over samples 0 to 100 whose table record is slow to make.</summary>
    private class SlowPacket : PacketCANL
    {
        public readonly System.Threading.ManualResetEvent Entered = new System.Threading.ManualResetEvent(false);

        public SlowPacket(PacketDecoderBase decoder) : base(decoder, false)
        {
            // Spans samples 0 to 100 of its decoder.
            EndIndex = 100;
        }

        protected override PacketRecord CreateRecord()
        {
            // Signals that the table has begun this row, then holds it for 300 ms so the test's
            // protocol switch lands while the row is being made.
            Entered.Set();
            System.Threading.Thread.Sleep(300);
            return base.CreateRecord();
        }
    }

    /// <summary>
    /// A switch while the table adds a batch disposes the batch's decoder only after it: the rows
    /// read their decoder's samples, not a disposed one's (none, or an index past them).
    /// </summary>
    [Fact]
    public void AProtocolSwitchWaitsForTheRowsTheTableIsAddingFromTheOldDecoder()
    {
        DataCache cache = new ChannelStore().GetDataCache(Channel(), true);
        cache.SetProtocol("CAN Low");
        cache.SampleInterval = Interval;
        cache.Decode(new[] { Wave(new string('1', 12) + CanFrame(0x123, new byte[] { 0x11 }) + "111") }, 0);
        PacketTableModel table = cache.ScopeView();
        table.ReloadPackets();
        SlowPacket row = new SlowPacket(cache.Decoder);
        table.EnqueuePackets(new List<SerialPacket> { row });
        Assert.True(row.Entered.WaitOne(5000));
        cache.SetProtocol("RS232/UART");
        // 3.3 V is the frame's high level, read from the CAN decoder's samples after the switch
        // has returned.
        Assert.Equal("3.3 V", row.PacketInfo.GetPropertyContentBasedOnDataProperty("CalculatedVoltMax"));
        table.Shutdown();
    }
}
