// Stand-in for the Facebook SDK for Unity's result types (Facebook.Unity).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    /// <summary>
    /// The SDK's IResult also exposes RawResult; this stub has only Error, ResultDictionary and
    /// Cancelled.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    /// <summary>
    /// Only a user id is kept here; the SDK's AccessToken also holds the token string, expiry time
    /// and permissions.
    /// </summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        internal AccessToken(string userId)
        {
            UserId = userId;
        }
    }

    internal class Result : ILoginResult, IGraphResult, IPayResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get; private set; }

        public static Result Success(AccessToken token)
        {
            var result = new Result { AccessToken = token, ResultDictionary = new Dictionary<string, object>() };
            result.ResultDictionary["user_id"] = token.UserId;
            return result;
        }

        public static Result Data(List<object> data)
        {
            var result = new Result { ResultDictionary = new Dictionary<string, object>() };
            result.ResultDictionary["data"] = data;
            return result;
        }

        public static Result Payment(string requestId)
        {
            var result = new Result { ResultDictionary = new Dictionary<string, object>() };
            result.ResultDictionary["request_id"] = requestId;
            return result;
        }

        public static Result Failure(string error, bool cancelled)
        {
            var result = new Result { Error = error, Cancelled = cancelled, ResultDictionary = new Dictionary<string, object>() };
            result.ResultDictionary["error"] = error;
            return result;
        }
    }
}
