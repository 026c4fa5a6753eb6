/*
 * Drives the card's lighting controller by writing single bytes to command registers of one device
 * on the system management bus, through native functions in TRIXXMLIB.dll. Each public method
 * opens the device file, sends a fixed sequence of SmbusWriteByte calls, and closes the device
 * file in a finally block, so no handle is kept between calls and the methods can run in any
 * order. Every setter first writes a mode number to command 0x10 and last writes 0 to command
 * 0x0F, with brightness, LED count, speed or constant values in between. GetRegister reads one
 * register back in the same open-and-close bracket.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using NLog;

namespace Brimeria
{
    public class LedController : ILedController
    {
        /// <summary>
        /// Passed as the controllerType argument of every read and write here, together with the
        /// fixed port and slave address below.
        /// </summary>
        private const int SMBUS_AMD = 1;
        private const int SMBUS_PORT = 0xB00; // 2816
        private const int MCU_SLAVE_ADDR = 0x29; // 41

        /// <summary>
        /// Every public method calls this at the start and CloseDeviceFile in its finally block, so
        /// the device is never left open between calls.
        /// </summary>
        [DllImport("TRIXXMLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void OpenDeviceFile();

        [DllImport("TRIXXMLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CloseDeviceFile();

        /// <summary>
        /// Static, so all instances share one NLog logger named after this class, and each method
        /// logs its progress at Info level.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();  //NLOG

        // Implementation for Rainbow mode
        public void SetRainbowBrightness(byte brightness, byte ledCount)
        {
            // Writes mode 0 to 0x10, brightness to 0x3E, ledCount to 0x27 and finally 0 to 0x0F.
            // The arguments are bytes, so callers must already have converted them into 0–255; a
            // brightness of 50, for example, is sent as the single byte 0x32.
            try
            {
                // Called inside try, so the finally block still runs CloseDeviceFile if this open
                // throws.
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetRainbow");

                // Each write follows the same pattern: allocate one byte of unmanaged memory,
                // store the value, pass the pointer with length 1, then free it. The pointer is
                // only valid until FreeHGlobal, so the free must stay after the write that uses
                // it.
                byte value = 0; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                logger.Info("Marshal.WriteByte");

                // Command 0x10 takes the mode number. The two methods of each mode write the same
                // value here: 0 rainbow, 1 runway, 2 one colour, 3 seria, 5 cinematic, 6
                // customize.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                logger.Info(" SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1)");
                Marshal.FreeHGlobal(ptr);

                //2//Brightness
                value = brightness;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // In every setter that takes a brightness argument, it goes to command 0x3E.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1);
                logger.Info(" SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1)");
                Marshal.FreeHGlobal(ptr);

                //3//LED Count
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // ledCount goes to command 0x27 in the rainbow, runway, one-colour and seria
                // methods. The cinematic and customize methods send no count.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1);
                logger.Info("SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1)");
                Marshal.FreeHGlobal(ptr);

                //4//config 15
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // Command 15 (0x0F) gets 0 as the last step of every setter. Any write added to a
                // sequence belongs before it, so every sequence still ends the same way.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 15, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetRainbow");


            }
            catch (Exception ex)
            {
                // Any exception in the sequence, including a missing native library, is rethrown
                // as InvalidOperationException with the same message in every setter and the
                // original as InnerException. Writes already sent before the failure stay on the
                // device.
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                // Runs on success and failure alike, so the device file is closed even when
                // OpenDeviceFile itself threw.
                CloseDeviceFile();
            }

        }
        public void SetRainbowSpeed(byte ledCount, byte speed)
        {
            // Same steps as SetRainbowBrightness with speed in place of brightness: mode 0 to
            // 0x10, ledCount to 0x27, speed to 0x13, then 0 to 0x0F.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetRainbow");

                byte value = 0; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                logger.Info("Marshal.WriteByte");

                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                logger.Info(" SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1)");
                Marshal.FreeHGlobal(ptr);

                //3//LED Count
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1);
                logger.Info("SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1)");
                Marshal.FreeHGlobal(ptr);

                //Speed
                value = speed;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x13, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //4//config 15
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 15, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetRainbow");


            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }

        }

        public void SetRunwayBrightness(byte brightness, byte ledCount)
        {
            // Runway sequence, seven writes inside one open and close: mode 1 to 0x10, the
            // constant 255 to 0x11 and 1 to 0x12, brightness to 0x3E, ledCount to 0x27, 0 to 0x1C,
            // then 0 to 0x0F.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetRunway");

                // value is a scratch byte that holds each byte in turn before it is copied into
                // the unmanaged buffer.
                byte value = 1; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //2
                value = 255;
                // The values for 0x11 and 0x12 are constants in both runway methods, not
                // arguments.
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x11, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //3
                value = 1;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x12, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //4 Brightness 60
                value = brightness;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //5 LED Count 40
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //6 direction 0
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // 0x1C gets 0 in both runway methods and in SetCustomize.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x1C, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //7 config 15
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetRunway");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public void SetRunwaySpeed(byte ledCount, byte speed)
        {
            // Starts with the same runway writes to 0x10, 0x11 and 0x12, sends speed to 0x13 where
            // SetRunwayBrightness sends brightness to 0x3E, and keeps the 0x1C and final 0x0F
            // writes.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetRunway");

                byte value = 1; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //2
                value = 255;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x11, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //3
                value = 1;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x12, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //5 LED Count 40
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //6 Speed 2
                value = speed;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // The speed byte goes to 0x13 as passed, so a speed of 2 arrives as 0x02.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x13, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //6 direction 0
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x1C, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //7 config 15
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetRunway");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public void SetOneColorBrightness(byte brightness, byte ledCount)
        {
            // One-colour sequence: mode 2 to 0x10, brightness to 0x3E, ledCount to 0x27, the
            // constant 2 to 0x13, then 0 to 0x0F.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetOneColor");

                byte value = 2; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //2//Brightness
                value = brightness;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //3//LED Count
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //4 Speed 2
                value = 2;
                // 0x13 always receives the literal 2 from this method.
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x13, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //9 config
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetOneColor");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public void SetOneColorSpeed(byte ledCount, byte speed)
        {
            // Same as SetOneColorBrightness without the brightness write, and 0x13 receives the
            // speed argument instead of the literal 2.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetOneColor");

                byte value = 2; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //3//LED Count
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //4 Speed
                value = speed;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x13, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //9 config
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetOneColor");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public void SetSeriaBrightness(byte brightness, byte ledCount)
        {
            // Seria sequence: mode 3 to 0x10, brightness to 0x3E, ledCount to 0x27, the constant
            // 200 to 0x16, then 0 to 0x0F.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetSeria");

                // value, as in the other methods, is a scratch byte reused for each
                // write.
                byte value = 3; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                //2//Brightness
                value = brightness;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                //3//LED Count
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // The free shares a line with the write but still runs right after it, before the
                // pointer is reassigned.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1); Marshal.FreeHGlobal(ptr);
                //4 direction 200
                value = 200;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // 0x16 receives the constant 200 in both seria methods.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x16, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //9 config
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetSeria");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }
        public void SetSeriaSpeed(byte ledCount, byte speed)
        {
            // Seria writes without brightness: mode 3 to 0x10, ledCount to 0x27, speed to 0x13, 200
            // to 0x16, then 0 to 0x0F.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetSeria");

                byte value = 3; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //3//LED Count
                value = ledCount;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x27, ptr, 1); Marshal.FreeHGlobal(ptr);
                //Speed
                value = speed;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x13, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                //4 direction 200
                value = 200;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x16, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //9 config
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetSeria");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public void Cinematic(byte volume)
        {
            // Sound-reactive sequence: mode 5 to 0x10, the constant 6 to 0x3E, volume to one more
            // command, then 0 to 0x0F. Because volume is a byte, the caller must bring any level
            // into 0–255 before calling.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile Cinematic");

                byte value = 5; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                value = 6;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // 0x3E, which carries the brightness argument in other modes, gets the fixed value
                // 6 here.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                value = volume;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                // The command argument is MCU_SLAVE_ADDR, so volume is written to command 0x29 on
                // the same device.
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, MCU_SLAVE_ADDR, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0xF, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("Cinematic");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public void SetCustomize(byte brightness)
        {
            // Customize sequence: mode 6 to 0x10, brightness to 0x3E, 255 to both 0x1A and 0x1B, 0
            // to 0x1C, then 0 to 0x0F. This mode sends no LED count or speed.
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile SetCustomize");
                byte value = 6; IntPtr ptr = Marshal.AllocHGlobal(1); Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x10, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //2//Brightness
                value = brightness;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x3E, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //3//LED 1A-FF
                value = 255;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x1A, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //4//LED 1B-FF
                value = 255;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x1B, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //5//LED 1C-0
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x1C, ptr, 1);
                Marshal.FreeHGlobal(ptr);

                //6//config 15
                value = 0;
                ptr = Marshal.AllocHGlobal(1);
                Marshal.WriteByte(ptr, value);
                SmbusWriteByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, 0x0F, ptr, 1);
                Marshal.FreeHGlobal(ptr);
                logger.Info("SetCustomize");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize the LED controller.", ex);
            }
            finally
            {
                CloseDeviceFile();
            }
        }

        public byte GetRegister(int register)
        {
            // Allocated before try so the finally block can always free it. An allocation failure
            // throws before the device file is opened.
            IntPtr ptr = Marshal.AllocHGlobal(1);
            try
            {
                OpenDeviceFile();
                logger.Info("OpenDeviceFile GetRegister");

                // A false return from the native read becomes an IOException naming the register
                // in two-digit hex, so register 16 gives "0x10". There is no catch here, unlike
                // the setters, so this and native exceptions reach the caller unwrapped.
                if (SmbusReadByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, register, ptr, 1))
                {
                    logger.Info("SmbusReadByte(SMBUS_AMD, SMBUS_PORT, MCU_SLAVE_ADDR, register, buffer, 1)");
                    // The byte is copied into a managed value before finally frees the buffer, so
                    // the returned value stays valid.
                    return Marshal.ReadByte(ptr);
                }
                logger.Info("GetRegister failed");
                throw new IOException("Failed to read register 0x" + register.ToString("X2"));
            }
            finally
            {
                // The buffer is freed before the device closes, and both run whether the read
                // succeeded, returned false or threw.
                Marshal.FreeHGlobal(ptr);
                CloseDeviceFile();
            }
        }

        /// <summary>
        /// Both imports take controller type, port, slave address, command, a buffer pointer and a
        /// length. Every call here passes a one-byte buffer with length 1. The bool return uses the
        /// default four-byte BOOL marshalling.
        /// </summary>
        [DllImport("TRIXXMLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool SmbusReadByte(int controllerType, int smbusPort, int slaveAddress, int command, IntPtr buffer, int length);

        [DllImport("TRIXXMLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool SmbusWriteByte(int controllerType, int smbusPort, int slaveAddress, int command, IntPtr buffer, int length);
    }
}
