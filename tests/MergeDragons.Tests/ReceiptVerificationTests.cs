using System;
using System.Collections.Generic;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Services.Verification;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Receipt verification as GGIAPStoreHelper makes it: the factory's verifier posting the receipt to the verification API.</summary>
	public class ReceiptVerificationTests : PlayerLoopFixture
	{
		bool? m_Verified;
		VerificationError m_Error;

		void Verify()
		{
			IVerifier verifier = VerifierFactory.create("android", new CoroutineContollerImpl());
			IReceipt receipt = verifier.createReceiptFromDictionary(new Dictionary<string, string> {
				{ "appId", "app" }, { "bundleId", "com.gramgames.mergedragons" }, { "appVersion", "1.0.0" }, { "userId", "u1" },
				{ "productId", "gems_1" }, { "receipt", "token" }, { "signature", "sig" } });
			verifier.Verify(receipt, (isVerified, error) => { m_Verified = isVerified; m_Error = error; }, "revenue-event");
			MockHttpApi.StepUntil(() => m_Verified.HasValue);
		}

		[Fact]
		public void ServerAnswersDecideTheVerification()
		{
			using (MockHttpApi api = new MockHttpApi())
			{
				api.Answer("/android", 200, "{\"status\":\"OK\"}");
				Verify();
				Assert.True(m_Verified);
				Assert.Null(m_Error);
				Assert.Contains("\"serverRevenueEvent\":\"revenue-event\"", api.Requests[0]);
				Assert.Contains("\"sdkVersion\":\"2.0.1\"", api.Requests[0]);

				m_Verified = null;
				api.Answer("/android", 200, "{\"status\":\"ERROR\",\"type\":\"INVALID_RECEIPT\",\"message\":\"receipt was used\"}");
				Verify();
				Assert.False(m_Verified);
				Assert.Equal(VerificationErrorType.InvalidReceipt, m_Error.type);
				Assert.Equal("receipt was used", m_Error.message);

				m_Verified = null;
				api.Answer("/android", 200, "not json");
				Verify();
				Assert.False(m_Verified);
				Assert.Equal(VerificationErrorType.Unknown, m_Error.type);
			}
		}

		[Fact]
		public void UnreachableOrSilentServerFailsAsCommunicationError()
		{
			Verify();
			Assert.False(m_Verified);
			Assert.Equal(VerificationErrorType.Http, m_Error.type);

			using (MockHttpApi api = new MockHttpApi())
			{
				m_Verified = null;
				Verify();
				Assert.False(m_Verified);
				Assert.Equal(VerificationErrorType.Timeout, m_Error.type);
				Assert.InRange(Time.realtimeSinceStartup, 5f, 6f);
			}
		}

		[Fact]
		public void IncompleteReceiptIsRefused()
		{
			IVerifier verifier = VerifierFactory.create("android", new CoroutineContollerImpl());
			IReceipt receipt = verifier.createReceiptFromDictionary(new Dictionary<string, string> { { "appId", "app" } });

			Assert.Throws<ArgumentException>(() => verifier.Verify(receipt, (isVerified, error) => { }));
		}
	}
}
