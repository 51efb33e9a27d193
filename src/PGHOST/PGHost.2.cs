using EQHost;
using System.Collections.Concurrent;

namespace PG_SERVER2.PGHOST;


public enum AppState
{
	Starting,
	Started,
	Stoping,
	Stoped,
	Error
}
/// <summary>
/// enumChkNone is 2, a state separate from pass and fail.
/// </summary>
public enum enumCHKType
{
	enumChkOK,
	enumChkFail,
	enumChkNone
}
