using System;
using System.Collections;
using System.Linq;
using Controllers.RT.Commands;
using ControllerStandIn;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Controllers.Tests
{
    /// <summary>
    /// The command frames [device, 0x41, sub-command, payload, CRC16-Modbus]: the check-connection request as
    /// CheckConnectionCommand builds it, and the reply checks every command runs (ControllerCommand.IsReplyCorrect)
    /// on a reply of the controller stand-in.
    /// </summary>
    [TestClass]
    public class FramesTests
    {
        private static ushort Crc16Modbus(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        private static byte[] ToBytes(ArrayList list)
        {
            return (byte[])list.ToArray(typeof(byte));
        }

        [TestMethod]
        public void CheckConnectionRequestIsBuiltByteForByte()
        {
            var configId = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();

            byte[] frame = ToBytes(CheckConnectionCommand.GetRequest(3, 0, 0x11223344, configId));

            var expected = new byte[] { 3, 0x41, 0x41, 0x02, 0x44, 0x33, 0x22, 0x11, 28, 0 }.Concat(configId).ToArray();
            Assert.AreEqual(expected.Length + 2, frame.Length);
            CollectionAssert.AreEqual(expected, frame.Take(expected.Length).ToArray());
            ushort crc = Crc16Modbus(frame, frame.Length - 2);
            Assert.AreEqual((byte)(crc & 0xFF), frame[frame.Length - 2]);
            Assert.AreEqual((byte)(crc >> 8), frame[frame.Length - 1]);
        }

        [TestMethod]
        public void ReplyChecksRefuseBadCrcDeviceSubCodeAndLength()
        {
            using (var device = new StandInController(0, 3))
            {
                byte[] reply = device.Answer(ToBytes(CheckConnectionCommand.GetRequest(3, 0, 7, new byte[16])));

                Assert.IsTrue(CheckConnectionCommand.IsReplyCorrect(reply, 3));
                Assert.AreEqual(ReplyStatus.WrongDeviceNum, ControllerCommand.IsReplyCorrect(reply, 28, 4, 0x41));
                Assert.AreEqual(ReplyStatus.WrongSubCommand, ControllerCommand.IsReplyCorrect(reply, 28, 3, 0x43));
                Assert.AreEqual(ReplyStatus.WrongLength, ControllerCommand.IsReplyCorrect(reply, 18, 3, 0x41));
                Assert.AreEqual(ReplyStatus.ZeroLength, ControllerCommand.IsReplyCorrect(new byte[0], 28, 3, 0x41));

                var damaged = (byte[])reply.Clone();
                damaged[12] ^= 0x01;
                Assert.AreEqual(ReplyStatus.WrongCRC, ControllerCommand.IsReplyCorrect(damaged, 28, 3, 0x41));
                Assert.IsFalse(CheckConnectionCommand.IsReplyCorrect(damaged, 3));
            }
        }

        [TestMethod]
        public void ReplyCutShortIsRefusedByLengthWhenTheLengthVaries()
        {
            // a command of variable reply length expects length 0; the device sent only its first two bytes
            Assert.AreEqual(ReplyStatus.WrongLength, ControllerCommand.IsReplyCorrect(new byte[] { 3, 0x41 }, 0, 3, 0x41));
        }
    }
}
