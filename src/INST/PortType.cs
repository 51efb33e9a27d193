/*
 * Connection kinds for an instrument, stored as a uint starting at zero.
 */
namespace PG_SERVER2.INST;

public enum PortType : uint
{
	SerialPort,
	USB,
	Eth
}
