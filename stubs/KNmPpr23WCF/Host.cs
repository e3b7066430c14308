// Stand-in for the application server: listens on 127.0.0.1 and serves IKNmPpr23WCF over net.tcp
// (SecurityMode.None, binary session encoding), one session and one KNmPpr23WCF instance a connection.
namespace KNmPpr23WCF
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using System.Xml;
    using KNmPpr23BD.ServiceReference;

    public class Host : IDisposable
    {
        private const string Ns = "http://kactus";
        private static readonly Type[] KnownTypes = { typeof(object[]) };
        private readonly TcpListener listener;
        private readonly List<TcpClient> sessions = new List<TcpClient>();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public Host(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (sessions) sessions.Add(client);
                    Task.Run(() => Serve(client));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>Closes every open connection, as a restarted server would.</summary>
        public void DropSessions()
        {
            lock (sessions)
            {
                foreach (TcpClient client in sessions) client.Close();
                sessions.Clear();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            DropSessions();
        }

        private void Serve(TcpClient client)
        {
            BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
            MessageEncoder encoder = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
            KNmPpr23WCF service = new KNmPpr23WCF();
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    while (true)
                    {
                        switch (stream.ReadByte())
                        {
                            case 0x00: stream.ReadExactly(new byte[2]); break;
                            case 0x01: case 0x03: stream.ReadByte(); break;
                            case 0x02: stream.ReadExactly(new byte[ReadSize(stream)]); break;
                            case 0x0C: stream.WriteByte(0x0B); break;
                            case 0x06:
                                int size = ReadSize(stream);
                                byte[] buffer = buffers.TakeBuffer(size);
                                stream.ReadExactly(buffer, 0, size);
                                Message reply = Dispatch(service, encoder.ReadMessage(new ArraySegment<byte>(buffer, 0, size), buffers));
                                ArraySegment<byte> bytes = encoder.WriteMessage(reply, int.MaxValue, buffers);
                                stream.WriteByte(0x06);
                                for (uint n = (uint)bytes.Count; ; n >>= 7)
                                {
                                    stream.WriteByte((byte)(n < 0x80 ? n : (n & 0x7F) | 0x80));
                                    if (n < 0x80) break;
                                }
                                stream.Write(bytes.Array, bytes.Offset, bytes.Count);
                                buffers.ReturnBuffer(bytes.Array);
                                break;
                            case 0x07: stream.WriteByte(0x07); return;
                            default: return;
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (sessions) sessions.Remove(client);
            }
        }

        private static int ReadSize(Stream stream)
        {
            int size = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                size |= (b & 0x7F) << shift;
                if (b < 0x80) return size;
            }
        }

        private static Message Dispatch(KNmPpr23WCF service, Message request)
        {
            string action = request.Headers.Action;
            string operation = action.Substring(action.LastIndexOf('/') + 1);
            Console.WriteLine(operation);
            MethodInfo method = typeof(IKNmPpr23WCF).GetMethod(operation);
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            XmlDictionaryReader reader = request.GetReaderAtBodyContents();
            reader.ReadStartElement(operation, Ns);
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut && reader.IsStartElement(parameters[i].Name, Ns))
                    args[i] = Serializer(parameters[i].ParameterType, parameters[i].Name).ReadObject(reader);
            }
            Message reply;
            try
            {
                object result = method.Invoke(service, args);
                MemoryStream body = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(body))
                {
                    writer.WriteStartElement(operation + "Response", Ns);
                    if (method.ReturnType != typeof(void))
                        Serializer(method.ReturnType, operation + "Result").WriteObject(writer, result);
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        if (parameters[i].ParameterType.IsByRef)
                            Serializer(parameters[i].ParameterType, parameters[i].Name).WriteObject(writer, args[i]);
                    }
                    writer.WriteEndElement();
                }
                body.Position = 0;
                reply = Message.CreateMessage(request.Version, action + "Response", XmlReader.Create(body));
            }
            catch (TargetInvocationException ex)
            {
                // The fault reason is the message of the exception the service method threw, which
                // the tests look for in the client's COMException; a WCF service host puts that
                // text in a fault only when exception detail in faults is turned on.
                reply = Message.CreateMessage(request.Version, new FaultCode("Sender"), ex.InnerException.Message, "http://www.w3.org/2005/08/addressing/soap/fault");
            }
            reply.Headers.RelatesTo = request.Headers.MessageId;
            return reply;
        }

        private static DataContractSerializer Serializer(Type type, string name)
        {
            return new DataContractSerializer(type.IsByRef ? type.GetElementType() : type, name, Ns, KnownTypes);
        }
    }
}
