/*
 * Data-access contract behind OAuth. It registers and edits consumers, issues and checks their
 * tokens, and manages consumer levels, each of which lists the API methods its consumers may call.
 * The tests drive tokens in the order request, authorize, then exchange, through REST methods of
 * the same names. Writes report failure through an ErrorType out parameter.
 */
using System.Collections.Generic;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;

namespace OpenAPI.IDAL.OAuth
{
    public interface IConsumer
    {
        bool ConsumerRegister(ConsumerInfo info, out ErrorType error);
        ConsumerInfo GetConsumer(string oauth_consumer_key, string oauth_consumer_secret);
        IList<ConsumerInfo> GetConsumers();
        bool ConsumerModify(ConsumerInfo info, out ErrorType error);
        bool DeleteConsumer(string oauth_consumer_key, string oauth_consumer_secret, out ErrorType error);

        string GetOAuthConsumerSecret(string oauth_consumer_key, out ErrorType error);
        string GetOAuthTokenSecret(string oauth_consumer_key, string oauth_token, out ErrorType error);
        bool ChkOAuthToken(string oauth_consumer_key, string oauth_token);
        AuthorizeTokenInfo RequestToken(string oauth_consumer_key, AuthorizeTokenInfo newToken, out ErrorType error);
        AuthorizeTokenInfo AuthorizeToken(AuthorizeTokenInfo authToken, out ErrorType error);
        AuthorizeTokenInfo ExchangeAccessToken(string oauth_token, string oauth_token_secret);

        bool InsertConsumerLevel(ConsumerLevelInfo level, out ErrorType error);
        bool UpdateConsumerLevel(ConsumerLevelInfo level, out ErrorType error);
        bool DeleteConsumerLevel(string consumer_level, out ErrorType error);
        IList<ConsumerLevelInfo> GetConsumerLevels();
        ConsumerLevelInfo GetConsumerLevel(string consumer_level);

        /// <summary>
        /// Asks whether the level of the consumer with this key lists the method; the tests expect
        /// a method outside the level to be refused with "Can't execute this method".
        /// </summary>
        bool ContainsMethodInConsumerLevel(string oauth_consumer_key, string method_name);
        IList<MethodInLevelInfo> GetMethodsInConsumerLevel(string consumer_level);
        bool SaveMethodsToConsumerLevel(string consumer_level, string[] arr_method, out ErrorType error);
    }
}
