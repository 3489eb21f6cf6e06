/*
 * Lets COM callers look up a service by name and send it a request. A name is resolved to a type,
 * first with Type.GetType and then with the object factory's id lookup. The instance comes from
 * the services container of the SelbeLiaHlp singleton. Process builds on GetService: it requires
 * the result to implement IRequestProcessor and returns that processor's string reply.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;
using Type = System.Type;

namespace SelbeLia.Services
{
    [ComVisible(true)]
    [Guid("02EE213E-AAEA-420F-8A6C-6DE68D06FFC2")]
    public class ServicesComProxy : IServicesHolder
    {
        /// <summary>
        /// The processor receives a null project and only the request string. Any exception is
        /// traced and then rethrown unchanged, so COM callers still see the failure.
        /// </summary>
        public string Process(string bstrService, string bstrRequest)
        {
            try
            {
                object srv = ((IServicesHolder)this).GetService(bstrService);
                if (srv == null)
                {
                    throw new Exception($"Сервис {bstrService} не найден");
                }
                var processor = srv as IRequestProcessor;
                if (processor == null)
                {
                    throw new Exception($"{bstrService} не реализует IRequestProcessor");
                }

                string result = processor.Process(null, bstrRequest);
                return result;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                throw;
            }
        }

        /// <summary>
        /// Throws if the singleton has not been set, or if neither lookup yields a type. A resolved
        /// type is passed to the container as is, and a null result is left for Process to report.
        /// </summary>
        public object GetService(string bstrService)
        {
            if (SelbeLiaHlp.Instance == null)
            {
                throw new Exception("SelbeLiaHlp.Instance == null");
            }

            // The false argument makes an unknown name return null instead of throwing, so control
            // falls through to the id lookup.
            Type srvType = Type.GetType(bstrService, false);

            if (srvType == null)
            {
                srvType = ObjectFactoryService.GetTypeById(bstrService);
            }

            if (srvType == null)
            {
                throw new Exception("Не могу найти службу: " + bstrService);
            }

            return SelbeLiaHlp.Instance.Services.GetService(srvType);
        }

        /// <summary>
        /// The host object is ignored and no state is kept.
        /// </summary>
        public void InitServicesHolder(object pUnkHost)
        {
        }
    }
}
