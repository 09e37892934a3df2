/*
 * HTTP gateway whose calls return observable responses. Get accepts any number of string-pair
 * parameters, Post comes in typed and body-less forms, and Delete and typed Put complete the set.
 * SetReloginService hands the gateway a ReloginService.
 */
using System;
using Garvotor.HTTP;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Shared.Core{
	
	public interface HttpGateway{
		IObservable<HttpResponse> Get(string url, params Tuple<string, string>[] parameters);
		IObservable<HttpResponse> Post<T>(string url, T request);
		IObservable<HttpResponse> Post(string url);
		IObservable<HttpResponse> Delete(string url);
		IObservable<HttpResponse> Put<T>(string url, T request);
		void SetReloginService(ReloginService reloginService);
	}
	
}
