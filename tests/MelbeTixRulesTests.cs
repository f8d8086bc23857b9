using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Jayrock.Json;
using MelbeTix;
using Xunit;

/// The rules the MelbeTix library rests on: the request signature and form, the reply envelope, user data, AES and settings.
public class MelbeTixRulesTests
{
	static string Sig(string text)
	{
		// The signature is the MD5 in URL-safe base64: '+' becomes '-', '/' becomes '_' and the
		// '=' padding is trimmed, so 16 hash bytes give 24 characters, cut to 22.
		string sig = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(text)));
		return sig.Replace('+', '-').Replace('/', '_').Replace('=', ' ').Trim();
	}

	[Fact]
	public void RequestIsSignedOverTheActionTheFieldsInOrdinalOrderAndTheSecret()
	{
		using (FormCapture server = new FormCapture())
		{
			Support.UseBasePath(server.BasePath);
			SolraLio.Initialize("key+1", "s3cret");
			MuseRequest req = new MuseRequest("game/saveScore.do");
			req.AddField("b", "x y");
			// Ordinal order puts "B" (0x42) before "_api_key" (0x5F) and "b" (0x62), which is why
			// the signed text starts with "B7".
			req.AddField("B", 7);
			req.Accumulate("list", "1");
			// Accumulated values under one key are sent as "1,2".
			req.Accumulate("list", "2");
			req.SendAndWait();

			var sent = server.Requests.Single(r => r.Key == "/game/saveScore.do");
			var form = Support.Form(sent.Value);
			Assert.Equal("key+1", form["_api_key"]);
			Assert.Equal("1,2", form["list"]);
			// Rebuilds the signed text: every field but _sig, in ordinal key order, each key
			// followed by its value.
			string signed = string.Concat(form.Keys.Where(k => k != "_sig").OrderBy(k => k, StringComparer.Ordinal).Select(k => k + form[k]));
			Assert.StartsWith("B7_api_keykey+1", signed);
			Assert.Equal(Sig("game/saveScore.do" + signed + "s3cret"), form["_sig"]);
		}
	}

	[Fact]
	public void ResponseParseReadsTheEnvelopeAndRefusesOtherText()
	{
		MuseResponse ok = MuseResponse.Parse("{\"success\":true,\"errorCode\":\"0\",\"result\":{\"a\":[1,2]}}");
		Assert.True(ok.Success);
		Assert.Equal(2, ((JsonArray) ok.getResultAsDictionary()["a"]).Count);

		MuseResponse failed = MuseResponse.Parse("{\"success\":false,\"errorCode\":\"E1\",\"errorMessage\":\"Bad password\"}");
		Assert.False(failed.Success);
		Assert.Equal("E1", failed.ErrorCode);
		Assert.Equal("Bad password", failed.ErrorMessage);
		Assert.Null(failed.Result);

		// Text that is not JSON gives null rather than an exception.
		Assert.Null(MuseResponse.Parse("<html>502</html>"));
		Assert.True(MuseResponse.Parse("{\"success\":true}").Success);
		// errorCode may come as a number as well as a string.
		Assert.Equal(42L, MuseResponse.Parse("{\"success\":true,\"errorCode\":0,\"result\":42}").GetResultAsLong());
		Assert.True(MuseResponse.Parse("{\"success\":true,\"errorCode\":0,\"result\":true}").GetResultAsBoolean());
	}

	[Fact]
	public void UserDataGettersFallBackToDefaultsAndSettersFollowTheirLogic()
	{
		MelbeTix.UserData data = new MelbeTix.UserData((IDictionary) Jayrock.Json.Conversion.JsonConvert.Import("{\"n\":5,\"f\":1.5,\"s\":\"abc\",\"b\":\"true\"}"));
		Assert.Equal(5, data.GetInt("n"));
		// A value that is not a number falls back to the given default; a missing key gives 0, or
		// "" for a string.
		Assert.Equal(9, data.GetInt("s", 9));
		Assert.Equal(0, data.GetInt("missing"));
		Assert.Equal(1.5f, data.GetFloat("f"));
		Assert.Equal("", data.GetString("missing"));
		Assert.True(data.GetBool("b"));
		Assert.False(data.GetBool("s"));

		// REPLACE_IF_BIGGER keeps 5 over 3, then 8 replaces 5; ADD then makes 8 + 2 = 10.
		data.SetInt("n", 3, MelbeTix.UserData.SetNumberLogic.REPLACE_IF_BIGGER);
		Assert.Equal(5, data.GetInt("n"));
		data.SetInt("n", 8, MelbeTix.UserData.SetNumberLogic.REPLACE_IF_BIGGER);
		Assert.Equal(8, data.GetInt("n"));
		data.SetInt("n", 9, MelbeTix.UserData.SetNumberLogic.REPLACE_IF_SMALLER);
		Assert.Equal(8, data.GetInt("n"));
		data.SetInt("n", 2, MelbeTix.UserData.SetNumberLogic.ADD);
		Assert.Equal(10, data.GetInt("n"));
		// A compared setter on a missing key adds nothing.
		data.SetInt("absent", -5, MelbeTix.UserData.SetNumberLogic.REPLACE_IF_BIGGER);
		Assert.False(data.HasKey("absent"));
		data.SetFloat("f", 1f, MelbeTix.UserData.SetNumberLogic.REPLACE_IF_SMALLER);
		Assert.Equal(1f, data.GetFloat("f"));
		data.SetFloat("f", 0.5f, MelbeTix.UserData.SetNumberLogic.ADD);
		Assert.Equal(1.5f, data.GetFloat("f"));
		// Without a logic the value is replaced outright.
		data.SetFloat("f", 0.25f);
		Assert.Equal(0.25f, data.GetFloat("f"));
	}

	[Fact]
	public void AesRoundTripsLongTextAndDecryptOfGarbageIsNull()
	{
		// Long enough to span many AES blocks, with a non-ASCII character to go through UTF-8 both
		// ways.
		string text = string.Concat(Enumerable.Repeat("{\"user\":{\"id\":42,\"name\":\"b\u00f6b\"}},", 25)) + "!";
		Assert.Equal(text, AES.Decrypt(AES.Encrypt(text)));
		Assert.Null(AES.Decrypt("not base64 at all!"));
		// Three bytes are valid base64 but not a whole ciphertext, and still give null rather than
		// an exception.
		Assert.Null(AES.Decrypt(Convert.ToBase64String(new byte[] { 1, 2, 3 })));
	}

	[Fact]
	public void SystemSettingParseReadsTheServersAndNeedsBothKeys()
	{
		SystemSetting setting = SystemSetting.Parse("{\"socialNetwork\":\"Muse\",\"servers\":[{\"name\":\"local\",\"ip\":\"127.0.0.1\",\"port\":9339}]}");
		Assert.Equal("Muse", setting.SocialNetwork);
		Assert.Equal("127.0.0.1", setting.Servers[0].Ip);
		Assert.Equal(9339, setting.Servers[0].Port);
		Assert.Empty(SystemSetting.Parse("{\"socialNetwork\":\"x\",\"servers\":[]}").Servers);
		// An empty servers array is accepted; a missing servers key throws.
		Assert.ThrowsAny<Exception>(() => SystemSetting.Parse("{\"socialNetwork\":\"x\"}"));
	}
}
