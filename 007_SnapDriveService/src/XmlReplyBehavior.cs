using System;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace SnapDrive.Service
{
    /// <summary>
    /// The endpoint behaviour (named xmlReply in the configuration) that answers XML to a request
    /// that accepts XML, as WCF's automatic format selection does. Mono's webHttp has none and answers
    /// in the format the operation names: the plug-in's contract names JSON, while SMCore asks the
    /// plug-in for XML (Accept: application/xml) and reads XML.
    /// </summary>
    public class XmlReplyElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(XmlReplyBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new XmlReplyBehavior();
        }
    }

    public class XmlReplyBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Runs after webHttp (listed before it in the configuration) has set the operations' formatters.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
            {
                operation.Formatter = new XmlReplyFormatter(operation.Formatter);
            }
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        private class XmlReplyFormatter : IDispatchMessageFormatter
        {
            private readonly IDispatchMessageFormatter formatter;

            public XmlReplyFormatter(IDispatchMessageFormatter formatter)
            {
                this.formatter = formatter;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                formatter.DeserializeRequest(message, parameters);
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                string accept = WebOperationContext.Current.IncomingRequest.Accept;
                if (result == null || accept == null || accept.IndexOf("xml", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return formatter.SerializeReply(messageVersion, parameters, result);
                }

                Message reply = Message.CreateMessage(messageVersion, null, result, new DataContractSerializer(result.GetType()));
                reply.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Xml));
                var http = new HttpResponseMessageProperty();
                http.Headers[HttpResponseHeader.ContentType] = "application/xml; charset=utf-8";
                reply.Properties.Add(HttpResponseMessageProperty.Name, http);
                return reply;
            }
        }
    }
}
