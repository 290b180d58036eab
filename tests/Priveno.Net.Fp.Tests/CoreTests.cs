/*
 * Unit tests for the core library: symmetric text encryption and salted hashes, handing keys from
 * a server user to a client user, and signatures that hold only when a configured authority
 * vouched for the signer's key. They also cover timed, digest-checked envelopes, building forms
 * and reading them back through containers, section moves and section-scoped auto-population, and
 * decimal id generation. Each class keeps its own crypto components and clocks. FormAndIdTests
 * initialises FpIdServer once in its static constructor, so every id its tests draw comes after
 * that single call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;

namespace Priveno.Net.Fp.Tests
{
    public class CryptoTests
    {
        /// <summary>
        /// xUnit creates a new test class instance for each test, so each test gets its own crypto
        /// component.
        /// </summary>
        private readonly FpCryptoCompClient256 _cc = new FpCryptoCompClient256();

        [Fact]
        public void TextEncryptedWithAKeyReadsBackOnlyWithThatKey()
        {
            byte[] key = _cc.MakeEncryptionKey("seed text");
            byte[] cipher = _cc.EncryptText("Hello, BIG", key);

            Assert.Equal("Hello, BIG", _cc.DecryptText(cipher, key));
            // Decrypting with a key made from another seed must throw, but the exception type is
            // not fixed.
            Assert.ThrowsAny<Exception>(() => _cc.DecryptText(cipher, _cc.MakeEncryptionKey("other seed")));
            // An eight-byte key array is refused with InvalidOperationException rather than being
            // used.
            Assert.Throws<InvalidOperationException>(() => _cc.EncryptText("x", new byte[8]));
        }

        [Fact]
        public void SaltedHashIsCheckedAndRefusedWhenAltered()
        {
            string hash = _cc.SaltedSha256Hash("password");

            // Two hashes of the same password differ, so each call adds its own salt.
            Assert.NotEqual(hash, _cc.SaltedSha256Hash("password"));
            Assert.True(_cc.CheckSaltedSha256Hash("password", hash));
            Assert.False(_cc.CheckSaltedSha256Hash("passwore", hash));
            byte[] altered = hash.Base64ToByte();
            // Flipping the lowest bit of the final byte of the decoded hash must make the check
            // fail, so the stored bytes themselves are verified and not only the password.
            altered[altered.Length - 1] ^= 1;
            Assert.False(_cc.CheckSaltedSha256Hash("password", altered.ByteToBase64()));
            // The ToLower pair lower-cases the input on both sides, so "PassWord" matches a hash
            // made from "password".
            Assert.True(_cc.CheckSaltedSha256HashToLower("PassWord", _cc.SaltedSha256HashToLower("password")));
        }

        [Fact]
        public void ObfuscationKeyIsTheSameFixedKeyEveryTime()
        {
            byte[] key = _cc.MakeObfuscationKey();

            // The parameterless key maker returns 32 bytes, and a new instance gives the same
            // bytes.
            Assert.Equal(32, key.Length);
            Assert.Equal(key, new FpCryptoCompClient256().MakeObfuscationKey());
        }
    }

    public class UserKeyRingTests
    {
        [Fact]
        public void WhatTheServerSealsTheClientMadeFromItsProfileReadsBack()
        {
            var server = new FpUserServer(Dtp, Cc, "secret".StringToByte(), "device-0001".StringToByte()) { LoginName = "user" };
            // A symmetric key must be added before the server can seal anything that the client
            // will later open.
            server.AddSymmetricKey();
            string sealedList = server.EncryptObjectToString(new List<string> { "one", "two" });

            Assert.Equal(new[] { "one", "two" }, ClientOf(server).DecryptStringToObject<List<string>>(sealedList));
        }

        [Fact]
        public void SignatureHoldsOnlyWhenTheAuthoritySignedItsKeyForTheSignerAndDevice()
        {
            // The authority's key pair signs the device public key for this exact login name and
            // device id, and the result is the server's AuthoritySignature.
            byte[] authority = Cc.RsaCreateKeyPairAsBytes();
            byte[] device = Cc.RsaCreateKeyPairAsBytes();
            var server = new FpUserServer(Dtp, Cc, "secret".StringToByte(), "device-0001".StringToByte())
            {
                LoginName = "user", DeviceId = "device-0001", AuthorityPublicKeyId = "authority", AuthorityPublicKey = Cc.RsaGetPublicKeyFromBytes(authority),
                AuthoritySignature = Cc.RsaSignPublicKey(Cc.RsaGetPublicKeyFromBytes(device), authority, "user", "device-0001")
            };
            server.SetKeyPair(device);
            server.AddSymmetricKey();
            FpUserClient client = ClientOf(server);
            IFpRsaSignature signature = client.SignText("report");

            Assert.True(client.VerifyText("report", signature));
            // Signing and verifying work in both directions between client and server.
            Assert.True(server.VerifyData("report".StringToByte(), client.SignData("report".StringToByte())));
            Assert.False(client.VerifyText("altered", signature));
            // Here the signer vouches for its own public key, so the signature is refused by
            // client and server alike, because the key was not signed by the configured authority.
            byte[] own = Cc.RsaCreateKeyPairAsBytes();
            byte[] ownPublic = Cc.RsaGetPublicKeyFromBytes(own);
#pragma warning disable CS0618 // Type or member is obsolete
            var selfMade = new FpRsaSignature("user", "device-0001", Dtp.GetUtcNow(), Cc.RsaSignData("report", own), ownPublic,
                Cc.RsaSignPublicKey(ownPublic, own, "user", "device-0001"), ownPublic, "own");
#pragma warning restore CS0618 // Type or member is obsolete
            Assert.False(client.VerifyText("report", selfMade));
            Assert.False(server.VerifyText("report", selfMade));
        }

        private static readonly FpCryptoComp256 Cc = new FpCryptoComp256();

        private static readonly FpDateTimeProvider Dtp = new FpDateTimeProvider();

        /// <summary>
        /// Rebuilds the client the way a device would, by decrypting the server's profile with a
        /// key made from "user" and the same secret and device bytes, then decompressing and
        /// deserialising it.
        /// </summary>
        private static FpUserClient ClientOf(FpUserServer server)
        {
            byte[] profile = server.MakeEncryptedUserClient(false);
            string json = Cc.DecompressString(Cc.DecryptBytes(profile, Cc.MakeUserProfileKey("user", "secret".StringToByte(), "device-0001".StringToByte(), 1000)));
            var client = json.Deserialize<FpUserClient>();
            // The deserialised client is given the clock, the crypto component and the same secret
            // and device bytes before it is used.
            client.PostDeserializeInitialize(Dtp, Cc, "secret".StringToByte(), "device-0001".StringToByte());
            return client;
        }
    }

    public class CipherDataTests
    {
        /// <summary>
        /// Every reading is derived from GetNow or GetUtcNow plus Shift, so setting that one field
        /// moves the whole clock.
        /// </summary>
        private class ShiftedClock : IFpDateTimeProvider
        {
            public TimeSpan Shift;
            public IFpDateTime GetNow() => new FpDateTime(DateTime.Now + Shift);
            public IFpDateTime GetUtcNow() => new FpDateTime(DateTime.UtcNow + Shift);
            public IFpDateTime GetToday() => GetNow();
            public IFpDateTime GetUtcToday() => GetUtcNow();
            public IFpDateTime GetTime() => GetNow();
            public IFpDateTime GetUtcTime() => GetUtcNow();
        }

        private static readonly FpCryptoCompClient256 Cc = new FpCryptoCompClient256();

        /// <summary>
        /// Every envelope uses the same fixed 32-byte key, so an envelope made by one instance can
        /// be read by another.
        /// </summary>
        private static FpCipherData Envelope(IFpDateTimeProvider clock) => new FpCipherData(clock, Cc, 30, Cc.MakeObfuscationKey());

        [Fact]
        public void EnvelopeReadsBackAndIsRefusedWhenAlteredOrOutOfTime()
        {
            var item = new FpWeedItem(42, "Container", 7, "Weeded");
            DtoCipherData dto = Envelope(new FpDateTimeProvider()).GetDtoCipherData(item, "JSON");

            Assert.Equal(42, Envelope(new FpDateTimeProvider()).GetPayload<FpWeedItem>(dto).ItemId);

            // This copy changes only Mode, from JSON to XML. The digest covers the mode, so the
            // check reports DigestIncorrect.
            var altered = new DtoCipherData { CipherText = dto.CipherText, Digest = dto.Digest, KeyCode = dto.KeyCode, Mode = "XML", Timestamp = dto.Timestamp };
            Assert.Contains("DigestIncorrect", Assert.ThrowsAny<Exception>(() => Envelope(new FpDateTimeProvider()).GetPayload<FpWeedItem>(altered)).Message);

            // With the tolerance argument of 30, a clock running 31 seconds ahead rejects the
            // timestamp.
            var later = new ShiftedClock { Shift = TimeSpan.FromSeconds(31) };
            Assert.Contains("TimestampIncorrect", Assert.ThrowsAny<Exception>(() => Envelope(later).GetPayload<FpWeedItem>(dto)).Message);
        }
    }

    public class FormAndIdTests
    {
        static FormAndIdTests()
        {
            // The static constructor runs before any test in this class, so FpIdServer is set up
            // exactly once for them.
            FpIdServer.Initialize(new FpDateTimeProvider(), 1);
        }

        [Fact]
        public void SimpleFormInAContainerReadsBackWithItsFieldValues()
        {
            var cc = new FpCryptoCompClient256();
            var dtp = new FpDateTimeProvider();
            var fields = new List<string[]>
            {
                new[] { "Person.Name", "Name", "Name", "Ada Lovelace", "false", "true" },
                new[] { "Person.Town", "Town", "Town", "London", "false", "true" }
            };
            IFpForm form = new FpFormBuilder().CreateSimpleForm(fields, "Visit", "VST", "Visit", "A visit", "", 30, FormState.Completed,
                "user", "User One", "user@example.org", dtp, cc, "device", "", 0, 0, 0, 0, 0, "", "");
            Assert.Equal(FormState.Completed, form.FormState);

            var container = new FpContainer(cc, dtp, null);
            // The container's ContentId is the whole-number part of the form's id.
            container.ContentId = Math.Truncate(form.FormId);
            container.SetContent(form);
            string json = container.SerializeToString(cc, true);

            // The same crypto component and flag are used for reading back as were used for
            // serialising.
            var read = json.Deserialize<FpContainer>(cc, true);
            // PostDeserialize must run before VerifyChecksum and GetContent. The form inside needs
            // its own PostDeserialize as well.
            read.PostDeserialize(cc, dtp, null);
            Assert.True(read.VerifyChecksum());
            IFpForm back = read.GetContent<IFpForm>();
            back.PostDeserialize(dtp, cc);
            Assert.Equal(form.FormId, back.FormId);
            Assert.Equal(new[] { "Ada Lovelace", "London" }, back.Fields.Select(f => f.TextValue).ToArray());
            Assert.Equal(FormState.Completed, back.FormState);
        }

        [Fact]
        public void SubFormClonedIntoAFormTakesThatFormsUserAndUserId()
        {
            ApiNewTaskDetails calls = new ApiNewTaskDetails { TaskName = "Call", TaskDescription = "A call", Fields = new List<ApiField> { new ApiField { DictName = "Call.Caller", FieldName = "Caller", Text = "Ada" } } };
            ApiNewTaskDetails visit = new ApiNewTaskDetails { TaskName = "Visit", TaskDescription = "A visit", Fields = new List<ApiField> { new ApiField { Type = "SubForm", DictName = "Visit.Calls", FieldName = "Calls", SubTask = calls } } };
            IFpForm source = new FpFormBuilder().CreateSimpleForm(visit, FpIdServer.GetDecimalId(1), FormState.Completed, "author", "Author Name", "author@example.org", Dtp, Cc, "device", 0, 0, 0);
            var clone = new FpForm(FpIdServer.GetDecimalId(1), 0, Dtp, Cc, source.FormDef, FormState.NotCompleted, "device", "clerk", "Clerk Name", "clerk@example.org", null);

            // AutoPopulate copies the source's field values into the clone, including its
            // sub-forms.
            clone.AutoPopulate(source);

            IFpForm subForm = clone.Fields.Single().SubForms.Single();
            // The copied sub-form takes the clone's user ("clerk"), not the source author's.
            Assert.Equal("clerk", subForm.GetFormProperty(FormProperty.UserId));
            Assert.Equal("Clerk Name", subForm.GetFormProperty(FormProperty.User));
        }

        [Fact]
        public void NextSectionMoveReachesASectionStartingAtTheLastField()
        {
            FpForm form = SectionedForm();

            Assert.Equal("Person.Name", form.GoToField(MoveType.First).FieldDef.DataDef.DefName);
            // The second section begins at the last field, so the next-section move must still
            // reach it. If the move returned null, the comparison would fail against 2.
            Assert.Equal(2, form.GoToField(MoveType.NextSec)?.FieldDef.SectionId);
        }

        [Fact]
        public void RetrieveResultWithASectionIdFillsTheFieldOfThatSection()
        {
            FpForm form = SectionedForm();
            var retrieved = new FpRetrieveResult { RetrievedFields = new Dictionary<string, IFpRetrievedField> { { "Name", new FpRetrievedField { LocalFieldName = "Name", RawValue = "Grace" } } } };

            // Section 2 is passed in, so only the third field receives "Grace", even though the
            // first field has the same name.
            form.AutoPopulate(new FpSearchResponse { ResponseType = SearchResponseType.RetrieveResult, ResponseContent = retrieved }, 2, 0);

            // Fields with a null TextValue are compared as "".
            Assert.Equal(new[] { "", "", "Grace" }, form.Fields.Select(f => f.TextValue ?? "").ToArray());
        }

        [Fact]
        public void FormWithATargetCanBeMadeLockedAndKeepsItsCoordinatesInvariant()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the decimal separator is a comma, so "51.5" shows that the coordinate is
            // stored with invariant formatting.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var form = new FpForm(FpIdServer.GetDecimalId(1), 0, Dtp, Cc, SectionedForm().FormDef, FormState.Locked, "device", "clerk", "Clerk Name", "clerk@example.org", null, 51.5, -0.25, "1 High Street");

                Assert.True(form.IsLocked);
                Assert.Equal("51.5", form.GetFormProperty(FormProperty.TargetLatitudeWgs84));
                Assert.Equal("1 High Street", form.GetFormProperty(FormProperty.TargetAddress));
            }
            finally
            {
                // The original culture is restored in finally, so later tests on this thread are
                // not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static readonly FpCryptoCompClient256 Cc = new FpCryptoCompClient256();

        private static readonly FpDateTimeProvider Dtp = new FpDateTimeProvider();

        /// <summary>
        /// Name and Town in section 1, and a second Name that starts section 2 as the last field.
        /// </summary>
        private static FpForm SectionedForm()
        {
            var task = new ApiNewTaskDetails { TaskName = "Visit", TaskDescription = "A visit", Fields = new List<ApiField>
            {
                new ApiField { DictName = "Person.Name", FieldName = "Name" },
                new ApiField { DictName = "Person.Town", FieldName = "Town" },
                new ApiField { DictName = "Contact.Name", FieldName = "Name" }
            } };
            IFpFormDef def = new FpFormBuilder().CreateSimpleForm(task, FpIdServer.GetDecimalId(1), FormState.NotCompleted, "clerk", "Clerk Name", "", Dtp, Cc, "device", 0, 0, 0).FormDef;
            // The last field is moved into section 2, and a matching section definition is added.
            // The section moves above depend on both steps.
            def.FieldDefs.Last().SectionId = 2;
            def.Sections.Add(new FpSectionDef(2, "Contact"));
            return new FpForm(FpIdServer.GetDecimalId(1), 0, Dtp, Cc, def, FormState.NotCompleted, "device", "clerk", "Clerk Name", "", null);
        }

        [Fact]
        public void IdsIncreaseAndCarryTheirSystemAndTime()
        {
            decimal first = FpIdServer.GetDecimalId(12);
            decimal second = FpIdServer.GetDecimalId(12);

            // Two ids drawn in a row for the same system must increase.
            Assert.True(second > first);
            // The system id and the creation time can both be read back from the id; the time must
            // fall within a minute of now.
            Assert.Equal(12, FpIdServer.GetSystemIdFromId(first));
            Assert.InRange(FpIdServer.GetDateTimeFromId(first), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            Assert.True(FpIdClient.GetDecimalId() > 0);
            // A system id of 10000000 is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => FpIdServer.GetDecimalId(10000000));
        }
    }
}
