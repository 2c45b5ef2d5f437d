// Stand-in for the central management server: the message encoding of its WCF host. The webHttp
// encoding, reading a POST without body (no content type, or an empty body) as an empty JSON object:
// Mono's own encoder throws on it on the listener's pool thread, where nothing catches it, which would
// end the process with every session, host and job in it. Such a request gets its operation's answer
// to an empty request. (Mono's HTTP listener takes the encoder from the binding's elements.)
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Text;

namespace SmServer
{
    public class BodylessPostEncoding : MessageEncodingBindingElement
    {
        private const string Json = "application/json";
        private readonly MessageEncodingBindingElement inner;

        public BodylessPostEncoding(MessageEncodingBindingElement inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The binding with its encoding wrapped.
        /// </summary>
        public static Binding Around(Binding binding)
        {
            var custom = new CustomBinding(binding);
            var encoding = custom.Elements.Find<MessageEncodingBindingElement>();
            custom.Elements[custom.Elements.IndexOf(encoding)] = new BodylessPostEncoding(encoding);
            return custom;
        }

        public override MessageVersion MessageVersion
        {
            get { return inner.MessageVersion; }
            set { inner.MessageVersion = value; }
        }

        public override BindingElement Clone()
        {
            return new BodylessPostEncoding((MessageEncodingBindingElement)inner.Clone());
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new Factory(inner.CreateMessageEncoderFactory().Encoder);
        }

        private class Factory : MessageEncoderFactory
        {
            private readonly MessageEncoder encoder;

            public Factory(MessageEncoder inner)
            {
                encoder = new Encoder(inner);
            }

            public override MessageEncoder Encoder
            {
                get { return encoder; }
            }

            public override MessageVersion MessageVersion
            {
                get { return encoder.MessageVersion; }
            }
        }

        private class Encoder : MessageEncoder
        {
            private readonly MessageEncoder inner;

            public Encoder(MessageEncoder inner)
            {
                this.inner = inner;
            }

            public override string ContentType
            {
                get { return inner.ContentType; }
            }

            public override string MediaType
            {
                get { return inner.MediaType; }
            }

            public override MessageVersion MessageVersion
            {
                get { return inner.MessageVersion; }
            }

            public override bool IsContentTypeSupported(string contentType)
            {
                return inner.IsContentTypeSupported(contentType ?? Json);
            }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                return ReadMessage(new MemoryStream(buffer.Array, buffer.Offset, buffer.Count), int.MaxValue, contentType);
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                var body = new MemoryStream();
                stream.CopyTo(body);
                if (body.Length == 0)
                {
                    body = new MemoryStream(Encoding.UTF8.GetBytes("{}"));
                    contentType = Json;
                }
                body.Position = 0;
                return inner.ReadMessage(body, maxSizeOfHeaders, contentType ?? Json);
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                return inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                inner.WriteMessage(message, stream);
            }
        }
    }
}
