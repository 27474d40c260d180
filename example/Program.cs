using System;
using QuataNix;

// What a caller of QuataNix does: power on, find the card, read a block, scan a barcode, reset a PSAM slot.
IntPtr len = IntPtr.Zero;
byte[] buffer = new byte[256];
byte[] defaultKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

void Print(string what, bool ok) =>
    Console.WriteLine(ok ? $"{what}: {Convert.ToHexString(buffer, 0, len.ToInt32())}" : $"{what}: failed");

Console.WriteLine(TypeACard.RFIDPowerOn() ? "power on" : "power on: failed");
Print("UID", TypeACard.RFIDSearch(buffer, ref len, 1000));
Print("block 4", TypeACard.RFIDRead(4, defaultKey, TypeACard.KEYA, buffer, ref len, 1000));
bool scanned = BarCode.BarCodeRead(buffer, ref len, 1000);
Console.WriteLine(scanned ? $"barcode: {System.Text.Encoding.ASCII.GetString(buffer, 0, len.ToInt32())}" : "barcode: failed");
Print("PSAM 1 reset", PSAM.PSAMReset(PSAM.PSAMCARD_1, PSAM.PSAM_9600, buffer, ref len, 1000));
Console.WriteLine(TypeACard.RFIDPowerOff() ? "power off" : "power off: failed");
