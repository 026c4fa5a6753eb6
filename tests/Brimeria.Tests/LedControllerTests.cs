/*
 * Checks each LedController setter in three steps. It writes 0xEE to all 256 commands through
 * TRIXXMLIB.dll, runs the setter on a new controller, then reads the listed commands back with
 * GetRegister. No expected value is 0xEE, so any command the setter fails to write makes the test
 * fail.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Brimeria.Tests
{
    // Runs LedController against the TRIXXMLIB stand-in built into the output folder.
    public class LedControllerTests
    {
        [DllImport("TRIXXMLIB.dll")] private static extern void OpenDeviceFile();
        [DllImport("TRIXXMLIB.dll")] private static extern void CloseDeviceFile();
        [DllImport("TRIXXMLIB.dll")] private static extern bool SmbusWriteByte(int controllerType, int smbusPort, int slaveAddress, int command, byte[] buffer, int length);

        /// <summary>
        /// In SetRunwayBrightness(7, 40), for example, mode 1 lands in 0x10, 7 in 0x3E and 40 in
        /// 0x27. Meanwhile 0x11, 0x12 and 0x1C get the fixed 255, 1 and 0, and 0x0F ends at 0.
        /// </summary>
        public static TheoryData<Action<LedController>, int[]> Setters => new TheoryData<Action<LedController>, int[]>
        {
            // Each case: the setter, then pairs of command and the byte it must leave there.
            { c => c.SetRainbowBrightness(26, 40), new[] { 0x10, 0, 0x3E, 26, 0x27, 40, 0x0F, 0 } },
            { c => c.SetRainbowSpeed(40, 127), new[] { 0x10, 0, 0x27, 40, 0x13, 127, 0x0F, 0 } },
            { c => c.SetRunwayBrightness(7, 40), new[] { 0x10, 1, 0x11, 255, 0x12, 1, 0x3E, 7, 0x27, 40, 0x1C, 0, 0x0F, 0 } },
            { c => c.SetRunwaySpeed(40, 70), new[] { 0x10, 1, 0x11, 255, 0x12, 1, 0x27, 40, 0x13, 70, 0x1C, 0, 0x0F, 0 } },
            { c => c.SetOneColorBrightness(5, 40), new[] { 0x10, 2, 0x3E, 5, 0x27, 40, 0x13, 2, 0x0F, 0 } },
            { c => c.SetOneColorSpeed(40, 9), new[] { 0x10, 2, 0x27, 40, 0x13, 9, 0x0F, 0 } },
            { c => c.SetSeriaBrightness(4, 40), new[] { 0x10, 3, 0x3E, 4, 0x27, 40, 0x16, 200, 0x0F, 0 } },
            { c => c.SetSeriaSpeed(40, 9), new[] { 0x10, 3, 0x27, 40, 0x13, 9, 0x16, 200, 0x0F, 0 } },
            { c => c.Cinematic(37), new[] { 0x10, 5, 0x3E, 6, 0x29, 37, 0x0F, 0 } },
            { c => c.SetCustomize(9), new[] { 0x10, 6, 0x3E, 9, 0x1A, 255, 0x1B, 255, 0x1C, 0, 0x0F, 0 } },
        };

        [Theory]
        [MemberData(nameof(Setters))]
        public void EachSetterLeavesItsModeAndValuesInTheirCommands(Action<LedController> set, int[] expected)
        {
            // Fill every register first, so a write the setter leaves out shows.
            OpenDeviceFile();
            // Command runs from 0 to 255, so every register a one-byte command can name gets the
            // filler.
            for (int command = 0; command < 256; command++)
            {
                SmbusWriteByte(1, 0xB00, 0x29, command, new byte[] { 0xEE }, 1);
            }
            CloseDeviceFile();

            var controller = new LedController();
            set(controller);

            // Steps two at a time through the command and value pairs; each value is cast to byte
            // because the theory data holds ints.
            for (int i = 0; i < expected.Length; i += 2)
            {
                Assert.Equal((byte)expected[i + 1], controller.GetRegister(expected[i]));
            }
        }
    }
}
