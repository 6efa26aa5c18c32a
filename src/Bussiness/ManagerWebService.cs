/*
 * Talks to the activation service at the configured URL: HasConnection checks whether it answers,
 * and GetActivationCurrent fetches one record as XML and deserializes it into ActivationData.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using EC.Activacion.Entity;
using EC.Activacion.Properties;

namespace EC.Activacion.Bussiness
{
    public class ManagerWebService
    {
        public bool HasConnection()
        {
            try
            {
                using (new WebClient().OpenRead(Settings.Default.UrlServicioActivacion))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // A WebException with a response means the server answered, even with an error
                // status, so it still counts as reachable; any other failure gives false.
                return (e as WebException)?.Response != null;
            }
        }

        public ActivationData GetActivationCurrent(string taxNumber, string host)
        {
            // Both values are escaped, so a host "MY PC" is sent as host=MY%20PC.
            string url = Settings.Default.UrlServicioActivacion + "?taxNumber=" + Uri.EscapeDataString(taxNumber) + "&host=" + Uri.EscapeDataString(host);
            using (Stream stream = new WebClient().OpenRead(url))
            {
                return (ActivationData)new XmlSerializer(typeof(ActivationData)).Deserialize(stream);
            }
        }
    }
}
