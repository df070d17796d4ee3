/*
 * Purchase verification with two overloads, taking either a base64 transaction receipt or signed
 * data with a signature; success gets a string and a bool, fail a string.
 */
using System;

using BrataRen.Framework.Services.Verification;

namespace BrataRen.Framework.Services.VerifyPurchase
{
    public interface IVerifyPurchase: 
		IProvider, 
		IService
    {
		void Verify(string base64EncodedTransactionReceipt,  Action<string,bool> success, Action<string> fail);
		void Verify(string signedData, string signature, Action<string,bool> success, Action<string> fail);


    }

}
