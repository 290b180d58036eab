/*
 * Provides helpers for forms and list items, hex colour parsing and base64 checks, and a JSON
 * serialization pipeline with optional compression and encryption through an
 * IFpCryptoCompClientProvider. Writing produces plain Json.NET JSON, optionally compresses it,
 * optionally encrypts it, and then returns base64 text or writes raw bytes to a stream. Reading
 * reverses those steps in the opposite order: base64-decode, decrypt, decompress. It then ends in
 * the stream Deserialize, which rewinds, checks for XML and otherwise uses a serializer whose
 * converters turn interface types into concrete classes. The compression flag and key used to read
 * must match those used to write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Priveno.Net.Fp
{
	public static class FpExtensions
	{
		#region Extensions applied to FpForm
		public static string GetFormFlagsSummary(this IFpForm form)
		{
			// A null form, a null flag list or an empty list all give null rather than an empty
			// string; otherwise the PresetCode of every flag is joined.
			return form?.Flags == null || form.Flags.Count < 1 ? null : form.Flags.ToSeparatedListOfPresetShortTextString();
		}

		public static string GetFormFlagsSummaryHexColour(this IFpForm form)
		{
			// Only the first flag's colour is used, so the summary colour depends on the order of
			// the flag list.
			return form?.Flags == null || form.Flags.Count < 1 ? null : form.Flags.First().PresetColourHex;
		}
		#endregion

		#region Extensions applied to a collection of IFpListItem

		public static string ToSeparatedListOfPresetShortTextString(this IEnumerable<IFpListItem> fpListItems)
		{
			// Joins PresetCode values with a comma and a space, for example codes A and B give "A,
			// B"; a null collection gives null, while an empty one gives "".
			return fpListItems == null ? null : string.Join(", ", fpListItems.Select(a => a.PresetCode));
		}

		#endregion

		/// <summary>
		/// Every '#' is removed, not just a leading one, and the remaining length picks the layout.
		/// Non-hex characters make Convert.ToInt32 throw a FormatException, and a null string
		/// throws before any check.
		/// </summary>
		public static void HexColorToRGB(this string hexString, out int a, out int r, out int g, out int b)
		{
			// remove hash
			string m = hexString.Replace("#", string.Empty);
			if (m.Length == 6)
			{
				// Six digits have no alpha, so it is fixed at 255 (opaque). For example "#FF8000"
				// gives a=255, r=255, g=128, b=0.
				a = System.Convert.ToInt32("FF", 16);
				r = System.Convert.ToInt32(m.Substring(0, 2), 16);
				g = System.Convert.ToInt32(m.Substring(2, 2), 16);
				b = System.Convert.ToInt32(m.Substring(4, 2), 16);
			}
			else if (m.Length == 8)
			{
				// Eight digits are read as AARRGGBB, so the alpha comes first. For example
				// "80FF0000" gives a=128, r=255, g=0, b=0.
				a = System.Convert.ToInt32(m.Substring(0, 2), 16);
				r = System.Convert.ToInt32(m.Substring(2, 2), 16);
				g = System.Convert.ToInt32(m.Substring(4, 2), 16);
				b = System.Convert.ToInt32(m.Substring(6, 2), 16);
			}
			else
			{
				throw new InvalidDataException("String does not represent a Hex Colour");
			}
		}

		/// <summary>
		/// Check a defined string is base64 or not
		/// </summary>
		/// <returns><c>true</c>, if the string is base64 encoded, <c>false</c> otherwise.</returns>
		/// <param name="base64String">String we're checking.</param>
		public static bool IsBase64(this string base64String)
		{
			// Besides the base64 length rule, strings shorter than 10 characters are rejected, so
			// a valid four-character value such as "QUJD" returns false here.
			if(string.IsNullOrEmpty(base64String) || base64String.Length % 4 !=0 || base64String.Length < 10) { return false; }
			try {
				// The decoded bytes are discarded; only whether decoding throws matters.
				Convert.FromBase64String(base64String); return true;
			} catch(Exception) { return false; }
		}

		/// <summary>
		/// Give better base64 diagnostic information
		/// </summary>
		/// <returns>String of the result of the base64 string checks.</returns>
		/// <param name="base64String">String we're diagnosing.</param>
		public static string DiagnoseBase64(this string base64String)
		{
			// Unlike IsBase64, there is no minimum length here, so "QUJD" reports "OK" even though
			// IsBase64 rejects it.
			if(string.IsNullOrEmpty(base64String)) { return "String is null or empty"; }
			if(base64String.Length % 4 !=0) { return "String length is not divisible by 4"; }
			try {
				Convert.FromBase64String(base64String); return "OK"; }
				catch(Exception e) { return "Conversion failed: " + e.Message; }
		}

		#region Serialization/Deserialization

		/// <summary>
		/// Serializes to string.
		/// </summary>
		/// <returns>The to string.</returns>
		/// <param name="source">Source.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static string SerializeToString<T>(this T source) => JsonConvert.SerializeObject(source, Formatting.None);

		/// <summary>
		/// Serializes to string.
		/// </summary>
		/// <returns>The to string.</returns>
		/// <param name="source">source.</param>
		/// <param name="cryptoComp">Pass a instance of IFpCryptoCompClient which may contain a modified cryto/comp library functionality.</param>
		/// <param name="withCompression">If set to <c>true</c> with compression.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static string SerializeToString<T>(this T source, IFpCryptoCompClientProvider cryptoComp, bool withCompression)
		{
			// Uses Formatting.None and no converters, so the output is compact JSON of the runtime
			// object. Deserialize(string, cryptoComp, bool) reverses this when given the same
			// flag.
			string serializedData = SerializeToString(source);
			return withCompression
				? cryptoComp.CompressString(serializedData).ByteToBase64()
				: serializedData;
		}

		/// <summary>
		/// Serializes to string.
		/// </summary>
		/// <returns>The to string.</returns>
		/// <param name="source">source.</param>
		/// <param name="cryptoComp">Pass a instance of IFpCryptoCompClient which may contain a modified cryto/comp library functionality.</param>
		/// <param name="key">Key.</param>
		/// <param name="withCompression">If set to <c>true</c> with compression.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static string SerializeToString<T>(this T source, IFpCryptoCompClientProvider cryptoComp, byte[] key, bool withCompression)
		{
			// The object is serialized as JSON into memory and then rewound, so CompressData or
			// ToArray sees the whole payload.
			MemoryStream stream = new MemoryStream();
			source.SerializeToStream(stream);
			stream.Position = 0;
			byte[] serializedData = withCompression
				? cryptoComp.CompressData(stream)
				: stream.ToArray();
			// Compression happens before encryption. The matching Deserialize therefore decrypts
			// first and then decompresses.
			byte[] encryptedData = cryptoComp.EncryptBytes(serializedData, key);
			return encryptedData.ByteToBase64();
		}

		/// <summary>
		/// The key-taking overloads without the compression flag compress and decompress, as FpUserClient does.
		/// </summary>
		public static string SerializeToString<T>(this T source, IFpCryptoCompClientProvider cryptoComp, byte[] key) => SerializeToString(source, cryptoComp, key, true);

		public static Stream SerializeToStream<T>(this T source, Stream stream, IFpCryptoCompClientProvider cryptoComp, byte[] key) => SerializeToStream(source, stream, cryptoComp, key, true);

		public static T Deserialize<T>(this string str, IFpCryptoCompClientProvider cryptoComp, byte[] key) => Deserialize<T>(str, cryptoComp, key, true);

		public static T Deserialize<T>(this Stream stream, IFpCryptoCompClientProvider cryptoComp, byte[] key) => Deserialize<T>(stream, cryptoComp, key, true);

		public static Stream SerializeToStream<T>(this T source, Stream stream)
		{
			// The StreamWriter is flushed but not disposed, so the caller's stream stays open. Its
			// position is left after the written JSON, which is why readers rewind before reading.
			JsonSerializer serializer = new JsonSerializer();
			JsonTextWriter txtwriter = new JsonTextWriter(new StreamWriter(stream));
			serializer.Serialize(txtwriter, source);
			txtwriter.Flush();
			return stream;
		}

		public static Stream SerializeToStream<T>(this T source, Stream stream, IFpCryptoCompClientProvider cryptoComp, bool withCompression)
		{
			// JSON is built in a separate buffer so that it can be compressed before anything
			// reaches the target stream.
			MemoryStream serializedData = new MemoryStream();
			source.SerializeToStream(serializedData);
			serializedData.Position = 0;
			if(withCompression)
			{
				byte[] compressedData = cryptoComp.CompressData(serializedData);
				// The BinaryWriter is created with leaveOpen, so the returned stream stays open
				// and can be read or written afterwards.
				using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
				{
					// BinaryWriter.Write(byte[]) writes the bytes only, with no length prefix,
					// starting at the target stream's current position.
					writer.Write(compressedData);
				}
			}
			else
			{
				// Without compression the JSON text is copied as is, from the rewound buffer.
				serializedData.CopyTo(stream);
			}
			return stream;
		}

		public static Stream SerializeToStream<T>(this T source, Stream stream, IFpCryptoCompClientProvider cryptoComp, byte[] key, bool withCompression)
		{
			MemoryStream serializedData = new MemoryStream();
			source.SerializeToStream(serializedData);
			// Each path then encrypts the bytes with the key and writes only the ciphertext, with
			// no length or flag marker. The reader must already know the key and whether
			// compression was used.
			byte[] compressedData = withCompression ? cryptoComp.CompressData(serializedData) : serializedData.ToArray();
			byte[] encryptedData = cryptoComp.EncryptBytes(compressedData, key);
			// As with the compressed overload, the writer leaves the target stream open.
			using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
			{
				writer.Write(encryptedData);
			}
			return stream;
		}

		/// <summary>
		/// Deserialize modular object (str) into specified type (T) using built in JSON serialiser.
		/// </summary>
		/// <returns>The deserialize.</returns>
		/// <param name="str">String.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Deserialize<T>(this string str) => Deserialize<T>(new MemoryStream(str.StringToByte()));

		public static T Deserialize<T>(this string str, IFpCryptoCompClientProvider cryptoComp, bool withDecompression)
		{
			if(withDecompression)
			{
				// The string is expected to be base64 of compressed data, as produced by the
				// compressing SerializeToString overload. The decompressed text then replaces str.
				str = cryptoComp.DecompressString(str.Base64ToByte());
			}
			// The string is turned back into bytes and read through the stream Deserialize, so the
			// XML check and the interface converters also apply here.
			return str.Deserialize<T>();
		}

		/// <summary>
		/// Deserialize modular object (str) into specified type (T) using built in JSON serialiser with CryptoComp support.
		/// </summary>
		/// <returns>The deserialize.</returns>
		/// <param name="str">String.</param>
		/// <param name="cryptoComp">Pass a instance of IFpCryptoCompClient which may contain a modified cryto/comp library functionality.</param>
		/// <param name="key">Key.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Deserialize<T>(this string str, IFpCryptoCompClientProvider cryptoComp, byte[] key, bool withDecompression)
		{
			// Decrypts before decompressing, the reverse of the write order in the key-taking
			// SerializeToString.
			byte[] bytes = cryptoComp.DecryptBytes(str.Base64ToByte(), key);
			return Deserialize<T>(withDecompression ? new MemoryStream(cryptoComp.DecompressData(bytes)) : new MemoryStream(bytes));
		}

		#region Streams
		public static T Deserialize<T>(this Stream stream)
		{
			// Always reads from the beginning, whatever the caller's position, so the stream must
			// support seeking.
			stream.Seek(0, SeekOrigin.Begin);
			if(CheckForXml(stream)) { return DeserializeXml<T>(stream); }

			JsonSerializer serializer = GetDeserializer();
			JsonTextReader txtreader = new JsonTextReader(new StreamReader(stream));
			// CheckType makes the top-level target concrete when T is an interface. The registered
			// converters handle interface-typed members nested inside it.
			return (T)serializer.Deserialize(txtreader, CheckType(typeof(T)));
		}

		public static T Deserialize<T>(this Stream stream, IFpCryptoCompClientProvider cryptoComp, bool withDecompression)
		{
			MemoryStream ms = new MemoryStream();
			// The whole stream is copied from its start, so any earlier read position is ignored.
			stream.Position = 0;
			stream.CopyTo(ms);
			// The result is wrapped in a new MemoryStream, so the final read works on a seekable
			// buffer even when the source stream was not.
			return new MemoryStream(withDecompression ? cryptoComp.DecompressData(ms) : ms.ToArray()).Deserialize<T>();
		}

		public static T Deserialize<T>(this Stream stream, IFpCryptoCompClientProvider cryptoComp, byte[] key, bool withDecompression)
		{
			MemoryStream ms = new MemoryStream();
			stream.Position = 0;
			stream.CopyTo(ms);
			// Decryption comes first, then optional decompression, matching the write order of the
			// key-taking SerializeToStream.
			byte[] bytes = cryptoComp.DecryptBytes(ms.ToArray(), key);
			return new MemoryStream(withDecompression ? cryptoComp.DecompressData(bytes) : bytes).Deserialize<T>();
		}
		#endregion

		/// <summary>
		/// Create a physical deep copy of a object within a new object.
		/// </summary>
		/// <returns>The copy.</returns>
		/// <param name="source">Source.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Copy<T>(this T source)
		{
			// The copy is a JSON round trip through memory: only what Json.NET writes and reads
			// survives. Deserialize rewinds the buffer that SerializeToStream left positioned at
			// its end.
			return source.SerializeToStream(new MemoryStream()).Deserialize<T>();
		}

		// Checks to see if the stream contains XML rather than the expected base64 encoded number
		private static bool CheckForXml(Stream source)
		{
			// Reads up to three bytes; if fewer are available, the remaining slots stay zero. A
			// '<' anywhere in them means XML, so JSON starting with '{' falls through to the JSON
			// reader.
			byte[] check = new byte[3];
			source.Read(check, 0, check.Length);
			source.Seek(0, SeekOrigin.Begin);
			return check.ByteToString().Contains("<");
		}

		// deserialize modular XML
		private static T DeserializeXml<T>(Stream source) => (T) new DataContractSerializer(CheckType(typeof(T))).ReadObject(source);

		// resolve interfaces to their concrete class
		private static Type CheckType(Type type)
		{
			// Interfaces are resolved to a class because neither serializer can create an instance
			// of an interface.
			return type.GetTypeInfo().IsInterface
				? new FpInterfaceTypeProvider().ResolveInterfaceToClass(type)
				: type;
		}

		private static JsonSerializer GetDeserializer()
		{
			JsonSerializer serializer = new JsonSerializer();
			// Each converter turns one exact interface type into its concrete class when reading.
			// IFpExportForm is also read as FpForm.
			serializer.Converters.Add(new GenericJsonConverter<IFpForm, FpForm>());
			serializer.Converters.Add(new GenericJsonConverter<IFpExportForm, FpForm>());
			serializer.Converters.Add(new GenericJsonConverter<IFpFieldTypeDef, FpFieldTypeDef>());
			serializer.Converters.Add(new GenericJsonConverter<IFpListItem, FpListItem>());
			serializer.Converters.Add(new GenericJsonConverter<IFpSetting, FpSetting>());
			serializer.Converters.Add(new GenericJsonConverter<IFpSettingTemplate, FpSettingTemplate>());
			serializer.Converters.Add(new GenericJsonConverter<IFpMappingTemplate, FpMappingTemplate>());
			serializer.Converters.Add(new GenericJsonConverter<IFpMapping, FpMapping>());
			serializer.Converters.Add(new GenericJsonConverter<IFpPrintDef, FpPrintDef>());
			serializer.Converters.Add(new GenericJsonConverter<IFpRoleAllocation, FpRoleAllocation>());
			serializer.Converters.Add(new GenericJsonConverter<IFpExportConnectorRegistration, FpExportConnectorRegistration>());
			serializer.Converters.Add(new GenericJsonConverter<IFpExportConnectorAssignment, FpExportConnectorAssignment>());
			serializer.Converters.Add(new GenericJsonConverter<IFpSearchConnectorRegistration, FpSearchConnectorRegistration>());
			serializer.Converters.Add(new GenericJsonConverter<IFpSearchConnectorAssignment, FpSearchConnectorAssignment>());
			serializer.Converters.Add(new GenericJsonConverter<IFpSearchParameterTemplate, FpSearchParameterTemplate>());
			serializer.Converters.Add(new GenericJsonConverter<IFpShortlistItem, FpShortlistItem>());
			serializer.Converters.Add(new GenericJsonConverter<IFpRetrievedField, FpRetrievedField>());
			serializer.Converters.Add(new GenericJsonConverter<IFpCategory, FpCategory>());
			serializer.Converters.Add(new GenericJsonConverter<IFpProperty, FpProperty>());
			serializer.Converters.Add(new GenericJsonConverter<IFpFormDef, FpFormDef>());
			serializer.Converters.Add(new GenericJsonConverter<IFpDateTime, FpDateTime>());
			serializer.Converters.Add(new GenericJsonConverter<IFpSectionDef, FpSectionDef>());
			serializer.Converters.Add(new GenericJsonConverter<IFpDataDef, FpDataDef>());
			serializer.Converters.Add(new GenericJsonConverter<IFpFieldDef, FpFieldDef>());
			serializer.Converters.Add(new GenericJsonConverter<IFpResultSet, FpResultSet>());
			serializer.Converters.Add(new GenericJsonConverter<IFpRecord, FpRecord>());
			serializer.Converters.Add(new GenericJsonConverter<IFpRecordField, FpRecordField>());
			serializer.Converters.Add(new GenericJsonConverter<IFpRsaSignature, FpRsaSignature>());
			// Fields are not mapped to a single class. FieldJsonConverter picks the class from the
			// data itself.
			serializer.Converters.Add(new FieldJsonConverter());
			// Numbers are read as decimal rather than double, and date-like strings are left as
			// strings instead of being turned into DateTime.
			serializer.FloatParseHandling = FloatParseHandling.Decimal;
			serializer.DateParseHandling = DateParseHandling.None;
			return serializer;
		}
		#endregion
	}

	public class GenericJsonConverter<TInterface, TType>: JsonConverter where TInterface : class where TType : TInterface
	{
		/// <summary>
		/// Matches only the exact interface type, not derived interfaces or the concrete class, so
		/// properties declared as TType are read normally.
		/// </summary>
		public override bool CanConvert(Type objectType) => objectType == typeof(TInterface);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Uses the same serializer, so interface-typed members inside TType are also resolved
			// by the other registered converters.
			return serializer.Deserialize<TType>(reader);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// These converters are added only to the reading serializer. Writing uses a plain
			// JsonSerializer, so this path is not reached there.
			throw new NotSupportedException(); // not needed;
		}
	}

	public class FieldJsonConverter: JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(IFpField);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// The object is loaded in full, because the type marker is nested deep inside it and
			// must be read before the target class can be chosen.
			JObject jo = JObject.Load(reader);
			// If any step of the FieldDef, DataDef, FieldTypeDef, FieldTypeDesc path is missing,
			// the indexer returns null and the next step throws a NullReferenceException.
			string fieldTypeDesc = jo["FieldDef"]["DataDef"]["FieldTypeDef"]["FieldTypeDesc"].Value<string>();
			// A fresh reader is needed because JObject.Load has already used up the original one.
			// Setting decimal float handling keeps numbers as decimals, matching GetDeserializer.
			JsonReader decimalReader = new JsonTextReader(new StringReader(jo.ToString())) { FloatParseHandling = FloatParseHandling.Decimal };

			// The match is case-sensitive: "Date" selects FpFieldDate, while "date" falls through
			// to the exception that names the value.
			switch (fieldTypeDesc)
			{
				case "Address": return serializer.Deserialize<FpFieldAddress>(decimalReader);
				case "Date": return serializer.Deserialize<FpFieldDate>(decimalReader);
				case "Fingerprint": return serializer.Deserialize<FpFieldFingerprint>(decimalReader);
				case "Audio": return serializer.Deserialize<FpFieldAudio>(decimalReader);
				case "Image": return serializer.Deserialize<FpFieldImage>(decimalReader);
				case "ImageEmbedded": return serializer.Deserialize<FpFieldImageEmbedded>(decimalReader);
				case "Label": return serializer.Deserialize<FpFieldLabel>(decimalReader);
				case "List": return serializer.Deserialize<FpFieldList>(decimalReader);
				case "RichList": return serializer.Deserialize<FpFieldRichList>(decimalReader);
				case "FlagList": return serializer.Deserialize<FpFieldFlagList>(decimalReader);
				case "Password": return serializer.Deserialize<FpFieldPassword>(decimalReader);
				case "Signature": return serializer.Deserialize<FpFieldSignature>(decimalReader);
				case "Smart": return serializer.Deserialize<FpFieldSmart>(decimalReader);
				case "Text": return serializer.Deserialize<FpFieldText>(decimalReader);
				case "TextVersioned": return serializer.Deserialize<FpFieldTextVersioned>(decimalReader);
				case "TextReadonly": return serializer.Deserialize<FpFieldTextReadonly>(decimalReader);
				case "Time": return serializer.Deserialize<FpFieldTime>(decimalReader);
				case "YesNo": return serializer.Deserialize<FpFieldYesNo>(decimalReader);
				case "Hyperlink": return serializer.Deserialize<FpFieldHyperlink>(decimalReader);
				case "Location": return serializer.Deserialize<FpFieldLocation>(decimalReader);
				case "SubForm": return serializer.Deserialize<FpFieldSubForm>(decimalReader);
				default: throw new InvalidOperationException(string.Format("Failed whilst deserializing - unknown FieldTypeDesc {0}", fieldTypeDesc));
			}
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException(); // not needed;
		}
	}
}
