using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Priveno.Net.Fp.Tests
{
    public class CryptoTests
    {
        private readonly FpCryptoCompClient256 _cc = new FpCryptoCompClient256();

        [Fact]
        public void TextEncryptedWithAKeyReadsBackOnlyWithThatKey()
        {
            byte[] key = _cc.MakeEncryptionKey("seed text");
            byte[] cipher = _cc.EncryptText("Hello, BIG", key);

            Assert.Equal("Hello, BIG", _cc.DecryptText(cipher, key));
            // Any exception is accepted for the wrong key; only that decryption fails is pinned,
            // not how.
            Assert.ThrowsAny<Exception>(() => _cc.DecryptText(cipher, _cc.MakeEncryptionKey("other seed")));
            // An 8-byte key is refused with InvalidOperationException instead of being used.
            Assert.Throws<InvalidOperationException>(() => _cc.EncryptText("x", new byte[8]));
        }

        [Fact]
        public void SaltedHashIsCheckedAndRefusedWhenAltered()
        {
            string hash = _cc.SaltedSha256Hash("password");

            // Two hashes of the same password differ, so each carries its own salt and the check
            // has to take the salt from the hash it is given.
            Assert.NotEqual(hash, _cc.SaltedSha256Hash("password"));
            Assert.True(_cc.CheckSaltedSha256Hash("password", hash));
            Assert.False(_cc.CheckSaltedSha256Hash("passwore", hash));
            // Flipping the lowest bit of the last decoded byte must make the check fail even with
            // the right password.
            byte[] altered = hash.Base64ToByte();
            altered[altered.Length - 1] ^= 1;
            Assert.False(_cc.CheckSaltedSha256Hash("password", altered.ByteToBase64()));
            // The ToLower pair ignores case: a hash made from "password" accepts "PassWord".
            Assert.True(_cc.CheckSaltedSha256HashToLower("PassWord", _cc.SaltedSha256HashToLower("password")));
        }

        [Fact]
        public void ObfuscationKeyIsTheSameFixedKeyEveryTime()
        {
            byte[] key = _cc.MakeObfuscationKey();

            // Always 32 bytes and equal across instances, so an envelope made with one instance
            // can be read with another.
            Assert.Equal(32, key.Length);
            Assert.Equal(key, new FpCryptoCompClient256().MakeObfuscationKey());
        }
    }

    public class UserKeyRingTests
    {
        [Fact]
        public void WhatTheServerSealsTheClientMadeFromItsProfileReadsBack()
        {
            var cc = new FpCryptoComp256();
            var dtp = new FpDateTimeProvider();
            // The same secret and device bytes are passed again below to build the profile key and
            // to initialise the client. A mismatch there would make the profile unreadable.
            var server = new FpUserServer(dtp, cc, "secret".StringToByte(), "device-0001".StringToByte()) { LoginName = "user" };
            server.AddSymmetricKey();
            string sealedList = server.EncryptObjectToString(new List<string> { "one", "two" });

            byte[] profile = server.MakeEncryptedUserClient(false);
            // Reverses the sealing in order: decrypt with the profile key, then decompress, then
            // deserialize.
            string json = cc.DecompressString(cc.DecryptBytes(profile, cc.MakeUserProfileKey("user", "secret".StringToByte(), "device-0001".StringToByte(), 1000)));
            var client = json.Deserialize<FpUserClient>();
            // The deserialized client gets the clock, crypto and the same secrets before it is
            // asked to decrypt anything.
            client.PostDeserializeInitialize(dtp, cc, "secret".StringToByte(), "device-0001".StringToByte());

            Assert.Equal(new[] { "one", "two" }, client.DecryptStringToObject<List<string>>(sealedList));
        }
    }

    public class CipherDataTests
    {
        /// <summary>
        /// A clock whose every reading is moved by Shift, so an envelope can be read as if later
        /// than it was made.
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
        /// Every envelope here gets 30 and the same fixed key. The 31-second shift below falls just
        /// outside it, while a current clock passes.
        /// </summary>
        private static FpCipherData Envelope(IFpDateTimeProvider clock) => new FpCipherData(clock, Cc, 30, Cc.MakeObfuscationKey());

        [Fact]
        public void EnvelopeReadsBackAndIsRefusedWhenAlteredOrOutOfTime()
        {
            var item = new FpWeedItem(42, "Container", 7, "Weeded");
            DtoCipherData dto = Envelope(new FpDateTimeProvider()).GetDtoCipherData(item, "JSON");

            Assert.Equal(42, Envelope(new FpDateTimeProvider()).GetPayload<FpWeedItem>(dto).ItemId);

            // Only Mode changes, from JSON to XML. The digest covers it, so the copy is refused
            // with DigestIncorrect.
            var altered = new DtoCipherData { CipherText = dto.CipherText, Digest = dto.Digest, KeyCode = dto.KeyCode, Mode = "XML", Timestamp = dto.Timestamp };
            Assert.Contains("DigestIncorrect", Assert.ThrowsAny<Exception>(() => Envelope(new FpDateTimeProvider()).GetPayload<FpWeedItem>(altered)).Message);

            var later = new ShiftedClock { Shift = TimeSpan.FromSeconds(31) };
            Assert.Contains("TimestampIncorrect", Assert.ThrowsAny<Exception>(() => Envelope(later).GetPayload<FpWeedItem>(dto)).Message);
        }
    }

    public class FormAndIdTests
    {
        /// <summary>
        /// Runs once before the first test of the class, so forms and ids below come from a server
        /// initialised with system 1.
        /// </summary>
        static FormAndIdTests()
        {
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
            // ContentId takes only the whole part of the form id.
            container.ContentId = Math.Truncate(form.FormId);
            container.SetContent(form);
            string json = container.SerializeToString(cc, true);

            var read = json.Deserialize<FpContainer>(cc, true);
            // PostDeserialize has to run before the checksum is checked or the content is read.
            read.PostDeserialize(cc, dtp, null);
            Assert.True(read.VerifyChecksum());
            IFpForm back = read.GetContent<IFpForm>();
            // The form read from the container needs the clock and crypto too before its fields
            // are compared.
            back.PostDeserialize(dtp, cc);
            Assert.Equal(form.FormId, back.FormId);
            Assert.Equal(new[] { "Ada Lovelace", "London" }, back.Fields.Select(f => f.TextValue).ToArray());
            Assert.Equal(FormState.Completed, back.FormState);
        }

        [Fact]
        public void IdsIncreaseAndCarryTheirSystemAndTime()
        {
            // System id 12 is carried inside each id and read back. Consecutive ids from one
            // system increase.
            decimal first = FpIdServer.GetDecimalId(12);
            decimal second = FpIdServer.GetDecimalId(12);

            Assert.True(second > first);
            Assert.Equal(12, FpIdServer.GetSystemIdFromId(first));
            // The time carried in the id is within a minute of now.
            Assert.InRange(FpIdServer.GetDateTimeFromId(first), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            Assert.True(FpIdClient.GetDecimalId() > 0);
            // System id 10000000 is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => FpIdServer.GetDecimalId(10000000));
        }
    }
}
