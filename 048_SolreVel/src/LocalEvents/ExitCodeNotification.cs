/*
 * Carries the details of one finished process run: its name, instance number, process id, return
 * code and start and stop times.
 */
using System;
using SoltaRio.Shared.Interfaces;

namespace SolreVel.LocalEvents
{
  public class ExitCodeNotification : INotification
  {
    public string Name { get; set; }
    public int InstanceNumber { get; set; }
    public int ProcId { get; set; }
    public int ReturnCode { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime StopTime { get; set; }
  }
}
