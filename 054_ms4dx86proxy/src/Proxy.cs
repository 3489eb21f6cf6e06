/*
 * Starts a WCF named-pipe host for either an OPC HDA or an OPC DA service, chosen by the first
 * command-line argument, which also becomes the pipe base address. The optional second argument
 * goes to ApplicationHlp.Initialize before any host is created. Each host keeps serving until a
 * console line is read.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using OpcHdaPipe;
using OpcDaPipe;
using AlvaVio.Library;

namespace ms4dx86proxy
{
  internal class Proxy
  {
    #region скрытие консоли

    // Знаю, что это грязь, но нам некогда!
    [DllImport("kernel32.dll")]
    static extern IntPtr GetConsoleWindow();

    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    const int SW_HIDE = 0;
    const int SW_SHOW = 5;

    #endregion


    private static void Main(string[] args)
    {
      string type = string.Empty;
      string channelAlias = string.Empty;

      // With no arguments the error is only logged and type stays empty, so neither prefix check
      // below matches and the process exits without hosting anything.
      if (args.Length == 0)
        TimedTrace.WriteException(false, new Exception("Имя канала не установлено"));
      else
      {
        type = args[0];
        channelAlias = args.Length > 1 ? args[1] : string.Empty;
      }
      Console.WriteLine(type);
      Console.WriteLine(channelAlias);

      ApplicationHlp.Initialize(channelAlias);
      // The two prefixes differ at their fourth character, so one argument can match at most one
      // of these checks.
      if (type.StartsWith(ProxyType.OpcHda))
        StartOpcHdaService(type);
      if (type.StartsWith(ProxyType.OpcDa))
        StartOpcDaService(type);
    }

    static void StartOpcHdaService(string pipeName)
    {
      try
      {
        ServiceHost hdaHost = new ServiceHost(typeof(OpcHdaService), new Uri("net.pipe://localhost/" + pipeName));
        // Raising all three limits to Int32.MaxValue lets large messages through without hitting
        // the binding's default size quotas.
        NetNamedPipeBinding binding = new NetNamedPipeBinding()
        {
          MaxReceivedMessageSize = Int32.MaxValue,
          MaxBufferSize = Int32.MaxValue,
          MaxBufferPoolSize = Int32.MaxValue
        };
        hdaHost.AddServiceEndpoint(typeof(IOpcHdaService), binding, ProxyType.OpcHda);
        hdaHost.Open();

        Console.ReadLine(); //по нажатию энтер закрываем сервис
      }
      catch(Exception ex)
      {
        TimedTrace.WriteException(false, ex);
      }
    }

    static void StartOpcDaService(string pipeName)
    {
      try
      {
        ServiceHost daHost = new ServiceHost(typeof(OpcDaService), new Uri("net.pipe://localhost/" + pipeName));
        NetNamedPipeBinding binding = new NetNamedPipeBinding()
        {
          MaxReceivedMessageSize = Int32.MaxValue,
          MaxBufferSize = Int32.MaxValue,
          MaxBufferPoolSize = Int32.MaxValue
        };
        daHost.AddServiceEndpoint(typeof(IOpcDaService), binding, ProxyType.OpcDa);
        daHost.Open();

        Console.ReadLine(); //по нажатию энтер закрываем сервис
      }
      catch (Exception ex)
      {
        TimedTrace.WriteException(false, ex);
      }
    }
  }
}
