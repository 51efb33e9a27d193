/*
 * Lifecycle states of the host, plus a separate Error state.
 */
using EQHost;
using System.Collections.Concurrent;
 
namespace EQHost
{
    public enum AppState
 {
  Starting,
  Started,
  Stoping,
  Stoped,
  Error,
 }
 
 
}
