// Crc32 as the packet Writer names it is the CRC-32 HashAlgorithm of the Crc32.NET package
// (Force.Crc32.Crc32Algorithm); its hash bytes come high byte first, as Writer reads them.
global using Crc32 = Force.Crc32.Crc32Algorithm;
