using System.Collections.Generic;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// The packets of one decoding run, shared between the decoding thread and its owner, which can
    /// stop the run.
    /// </summary>
    internal class DecodeResult
    {
        private readonly object _lock = new object();
        private readonly List<SerialPacket> _packets = new List<SerialPacket>();
        private readonly bool _switchState;
        private SerialPacket _lastAdded;
        private volatile bool _cancelled;
        private volatile bool _completed;

        /// <param name="switchState">Whether the decoded source is a digital (logic analyser) channel.</param>
        public DecodeResult(bool switchState)
        {
            _switchState = switchState;
        }

        public bool GetSwitchState()
        {
            return _switchState;
        }

        /// <summary>
        /// True once the owner has asked the run to stop.
        /// </summary>
        public bool DoWork()
        {
            return _cancelled;
        }

        public void Cancel()
        {
            _cancelled = true;
        }

        public void SetProcessCompleted()
        {
            _completed = true;
        }

        /// <summary>
        /// A completed run that was not stopped.
        /// </summary>
        public bool IsValid()
        {
            return _completed && !_cancelled;
        }

        public void AddPacket(SerialPacket packet)
        {
            lock (_lock)
            {
                _packets.Add(packet);
                _lastAdded = packet;
            }
        }

        public void DeletePacket(SerialPacket packet)
        {
            lock (_lock)
            {
                _packets.Remove(packet);
                if (_lastAdded == packet)
                    _lastAdded = null;
            }
        }

        public int GetPacketCount()
        {
            lock (_lock)
                return _packets.Count;
        }

        public SerialPacket GetLastPacket()
        {
            lock (_lock)
                return _packets.Count > 0 ? _packets[_packets.Count - 1] : null;
        }

        public SerialPacket GetLastAddedPacket()
        {
            lock (_lock)
                return _lastAdded;
        }

        public List<SerialPacket> GetPackets()
        {
            lock (_lock)
                return new List<SerialPacket>(_packets);
        }
    }
}
