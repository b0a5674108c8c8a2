/*
 * Static facade over the OAuth data layer, forwarding to one shared IConsumer. Its calls fall into
 * three groups: consumer records and their secrets, request, authorize and access tokens, and
 * consumer levels with the methods granted to each. Results and out errors come back from the data
 * layer unchanged. The class enforces no order between RequestToken, AuthorizeToken and
 * ExchangeAccessToken, so any sequencing is up to callers and the data layer.
 */
using System.Collections.Generic;

using OpenAPI.Model.Comm;
using OpenAPI.IDAL.OAuth;
using OpenAPI.DALFactory.OAuth;
using OpenAPI.Model.OAuth;


namespace OpenAPI.BLL.OAuth
{
	public class ConsumerManager
	{
		/// <summary>
		/// Initialised once, when the class is first used, and shared by all calls.
		/// </summary>
		private static readonly IConsumer dal = DataAccess.CreateConsumer();



		public static bool ConsumerRegister(ConsumerInfo info, out ErrorType error)
		{
			return dal.ConsumerRegister(info, out error);
		}

		/// <summary>
		/// Looked up by both key and secret, so a caller must already hold the secret.
		/// </summary>
		public static ConsumerInfo GetConsumer(string oauth_consumer_key, string oauth_consumer_secret)
		{
			return dal.GetConsumer(oauth_consumer_key, oauth_consumer_secret);
		}

		public static IList<ConsumerInfo> GetConsumers()
		{
			return dal.GetConsumers();
		}

		public static bool ConsumerModify(ConsumerInfo info, out ErrorType error)
		{
			return dal.ConsumerModify(info, out error);
		}

		public static bool DeleteConsumer(string oauth_consumer_key, string oauth_consumer_secret, out ErrorType error)
		{
			return dal.DeleteConsumer(oauth_consumer_key, oauth_consumer_secret, out error);
		}

		/// <summary>
		/// Secret lookups return a string and report failure only through the out error.
		/// </summary>
		public static string GetOAuthConsumerSecret(string oauth_consumer_key, out ErrorType error)
		{
			return dal.GetOAuthConsumerSecret(oauth_consumer_key, out error);
		}

		public static string GetOAuthTokenSecret(string oauth_consumer_key, string oauth_token, out ErrorType error)
		{
			return dal.GetOAuthTokenSecret(oauth_consumer_key, oauth_token, out error);
		}

		/// <summary>
		/// Returns only a bool with no ErrorType, so a false carries no reason.
		/// </summary>
		public static bool ChkOAuthToken(string oauth_consumer_key, string oauth_token)
		{
			return dal.ChkOAuthToken(oauth_consumer_key, oauth_token);
		}

		public static AuthorizeTokenInfo RequestToken(string oauth_consumer_key, AuthorizeTokenInfo newToken, out ErrorType error)
		{
			return dal.RequestToken(oauth_consumer_key, newToken, out error);
		}

		public static AuthorizeTokenInfo AuthorizeToken(AuthorizeTokenInfo authToken, out ErrorType error)
		{
			return dal.AuthorizeToken(authToken, out error);
		}

		/// <summary>
		/// Unlike the other token calls it has no out error; any failure can only show in the
		/// returned object.
		/// </summary>
		public static AuthorizeTokenInfo ExchangeAccessToken(string oauth_token, string oauth_token_secret)
		{
			return dal.ExchangeAccessToken(oauth_token, oauth_token_secret);
		}

		public static bool InsertConsumerLevel(ConsumerLevelInfo level, out ErrorType error)
		{
			return dal.InsertConsumerLevel(level, out error);
		}

		public static bool UpdateConsumerLevel(ConsumerLevelInfo level, out ErrorType error)
		{
			return dal.UpdateConsumerLevel(level, out error);
		}

		public static bool DeleteConsumerLevel(string consumer_level, out ErrorType error)
		{
			return dal.DeleteConsumerLevel(consumer_level, out error);
		}

		public static IList<ConsumerLevelInfo> GetConsumerLevels()
		{
			return dal.GetConsumerLevels();
		}

		public static ConsumerLevelInfo GetConsumerLevel(string consumer_level)
		{
			return dal.GetConsumerLevel(consumer_level);
		}

		/// <summary>
		/// Checks by consumer key, not level, so the data layer must resolve the consumer's level
		/// itself.
		/// </summary>
		public static bool ContainsMethodInConsumerLevel(string oauth_consumer_key, string method_name)
		{
			return dal.ContainsMethodInConsumerLevel(oauth_consumer_key, method_name);
		}

	    public static IList<MethodInLevelInfo> GetMethodsInConsumerLevel(string consumer_level)
		{
			return dal.GetMethodsInConsumerLevel(consumer_level);
		}

		/// <summary>
		/// The method array goes through unchanged; null, empty or duplicate entries are not
		/// checked here.
		/// </summary>
		public static bool SaveMethodsToConsumerLevel(string consumer_level, string[] arr_method, out ErrorType error)
		{
			return dal.SaveMethodsToConsumerLevel(consumer_level, arr_method, out error);
		}
	}
}
