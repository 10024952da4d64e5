// Stand-in for the application server, which can't be had here: a console program that hosts
// IKGnDetidWCF on localhost and answers from what it receives or holds.
using System;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Description;
using KGnDetidBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>
        /// AppServer &lt;port&gt; &lt;user&gt; &lt;password&gt;: serves until the process is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            Iniciar(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("AppServer en net.tcp://localhost:" + args[0] + "/" + typeof(IKGnDetidWCF).Name);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the host on the port; the user and password are the login that it accepts.
        /// </summary>
        public static ServiceHost Iniciar(int port, string user, string password)
        {
            Servicio.Usuario = user;
            Servicio.Clave = password;
            ServiceHost host = new ServiceHost(typeof(Servicio));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKGnDetidWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + typeof(IKGnDetidWCF).Name);
            foreach (OperationDescription operacion in endpoint.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidos(operacion));
            }
            host.Open();
            return host;
        }
    }
}
