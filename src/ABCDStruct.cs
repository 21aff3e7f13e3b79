/// <summary>
/// Four unsigned 32-bit words, named A through D, held as public fields.
/// </summary>
struct ABCDStruct
{
  public uint A;
  public uint B;
  public uint C;
  public uint D;
}
