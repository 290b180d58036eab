/*
 * Runs an Emailer against a local SMTP sink and checks two things: the event arguments the emailer
 * raised and the .eml files the sink wrote. Each test builds its emailer through one helper that
 * records every raised event. It then sets subject, body and recipients, sends, and disposes the
 * emailer before asserting. Two tests expect one stored message and no exception event. The third
 * points at a closed port and expects a single exception event instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Priveno.Net.Fp.Exporter.SendMailer;
using Xunit;

namespace SendMailer.Tests
{
    public class EmailerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own sink
        /// process and folder, and Assert.Single on the stored messages sees only that test's mail.
        /// </summary>
        private readonly SmtpSinkProcess _sink = new SmtpSinkProcess();

        public void Dispose()
        {
            _sink.Dispose();
        }

        private static Emailer NewEmailer(int port, List<EmailEventArgs> events)
        {
            var emailer = new Emailer();
            // Subscribed before Initialize, so events raised during initialization are recorded
            // too.
            emailer.EmailEventMessage += (sender, e) => events.Add(e);
            Assert.True(emailer.Initialize("127.0.0.1", port, false, "", "", "exporter@example.com", "Exporter", "", ""));
            return emailer;
        }

        [Fact]
        public void MailWithAttachmentArrivesAtTheSink()
        {
            var events = new List<EmailEventArgs>();
            using (Emailer emailer = NewEmailer(_sink.Port, events))
            {
                emailer.SetSubject("Form 1042 exported");
                emailer.SetBody("The exported form is attached.");
                Assert.Equal("OK", emailer.AddRecipient("office@example.com"));
                emailer.AddAttachment(new MemoryStream(Encoding.ASCII.GetBytes("form data")), "form-1042.txt");
                emailer.SendMail();
            }

            Assert.DoesNotContain(events, e => e.IsException);
            string eml = File.ReadAllText(Assert.Single(_sink.Messages));
            Assert.Contains("Subject: Form 1042 exported", eml);
            Assert.Contains("form-1042.txt", eml);
            Assert.Contains("office@example.com", eml);
        }

        [Fact]
        public void AddRecipientReturnsInvalidAddressesAndLeavesThemOut()
        {
            var events = new List<EmailEventArgs>();
            using (Emailer emailer = NewEmailer(_sink.Port, events))
            {
                // The input mixes ';' and ',' separators; the test expects 'OK' followed by each
                // rejected address with a trailing space, here 'not-an-address ' and '@example.com
                // '.
                Assert.Equal("OKnot-an-address @example.com ", emailer.AddRecipient("good@example.com; not-an-address, @example.com"));
                emailer.SetSubject("Only the valid one");
                emailer.SetBody("Sent to the valid address only.");
                emailer.SendMail();
            }

            Assert.DoesNotContain(events, e => e.IsException);
            string eml = File.ReadAllText(Assert.Single(_sink.Messages));
            Assert.Contains("good@example.com", eml);
            Assert.DoesNotContain("not-an-address", eml);
        }

        [Fact]
        public void SendToAPortWhereNothingListensRaisesAnExceptionEvent()
        {
            // Binding to port 0 lets the OS pick a free port; stopping the listener right away
            // leaves a port where nothing listens.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var events = new List<EmailEventArgs>();
            using (Emailer emailer = NewEmailer(closedPort, events))
            {
                emailer.SetSubject("Nobody is listening");
                emailer.SetBody("This mail cannot be delivered.");
                emailer.AddRecipient("office@example.com");
                emailer.SendMail();
            }

            EmailEventArgs error = Assert.Single(events, e => e.IsException);
            Assert.Contains("Cancelled: False", error.GetDetails());
        }
    }
}
