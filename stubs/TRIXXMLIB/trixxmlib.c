/*
 * Stand-in for the vendor's TRIXXMLIB.dll and the LED controller behind it, so that LedController
 * runs where neither is present. It keeps the controller's command registers in memory: a write
 * stores the buffer's byte under its command, a read gives back the byte last written under that
 * command, and both return 0 (false) while the device file is not open. Port, controller type and
 * slave address are taken and not checked; there is one device.
 */
static unsigned char registers[256];
static int deviceOpen;

void OpenDeviceFile(void)
{
    deviceOpen = 1;
}

void CloseDeviceFile(void)
{
    deviceOpen = 0;
}

int SmbusWriteByte(int controllerType, int smbusPort, int slaveAddress, int command, unsigned char *buffer, int length)
{
    if (!deviceOpen || command < 0 || command > 255 || length < 1)
        return 0;
    registers[command] = buffer[0];
    return 1;
}

int SmbusReadByte(int controllerType, int smbusPort, int slaveAddress, int command, unsigned char *buffer, int length)
{
    if (!deviceOpen || command < 0 || command > 255 || length < 1)
        return 0;
    buffer[0] = registers[command];
    return 1;
}
