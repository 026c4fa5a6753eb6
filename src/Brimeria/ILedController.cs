/*
 * The LED controller as MainWindow drives it: one call per mode, each taking bytes that are
 * already converted for the device. LedController implements it through TRIXXMLIB.dll.
 */
namespace Brimeria
{
    public interface ILedController
    {
        void SetRainbowBrightness(byte brightness, byte ledCount);

        void SetRainbowSpeed(byte ledCount, byte speed);

        void SetRunwayBrightness(byte brightness, byte ledCount);

        void SetRunwaySpeed(byte ledCount, byte speed);

        void SetOneColorBrightness(byte brightness, byte ledCount);

        void SetSeriaBrightness(byte brightness, byte ledCount);

        void Cinematic(byte volume);

        void SetCustomize(byte brightness);
    }
}
