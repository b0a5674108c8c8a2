/*
 * Supplies preset error code/message pairs as ErrorType objects, and NewError for any other pair.
 * Each static property builds a new ErrorType on every read, so a caller can change the returned
 * object's ERROR_CODE or ERROR_MESSAGE without affecting later reads. ErrorType is a plain mutable
 * holder whose constructor stores both strings unchecked.
 */
namespace OpenAPI.Model.Comm
{
    public class Error
    {
        /// <summary>
        /// Codes are strings: the 401xx presets cover key, secret, token, signature and nonce
        /// problems, and the 400xx presets further down cover parameter and signature-method
        /// problems.
        /// </summary>
        public static ErrorType INVALID_CONSUMER_KEY
        {
            get
            {
                return new ErrorType("40101", "Invalid Consumer Key");
            }
        }

        public static ErrorType INVALID_CONSUMER_KEY_SECRET
        {
            get
            {
                return new ErrorType("40102", "Invalid Consumer Key/Secret");
            }
        }

        public static ErrorType INVALID_EXPIRED_TOKEN
        {
            get
            {
                return new ErrorType("40103", "Invalid / expired Token");
            }
        }

        public static ErrorType INVALID_SIGNATURE
        {
            get
            {
                return new ErrorType("40104", "Invalid signature");
            }
        }

        public static ErrorType INVALID_USED_NONCE
        {
            get
            {
                return new ErrorType("40105", "Invalid / used nonce");
            }
        }

        public static ErrorType UNSUPPORTED_PARAMETER
        {
            get
            {
                return new ErrorType("40001", "Unsupported parameter");
            }
        }

        public static ErrorType UNSUPPORTED_SIGNATURE_METHOD
        {
            get
            {
                return new ErrorType("40002", "Unsupported signature method");
            }
        }

        public static ErrorType MISSING_REQUIRED_PARAMETER
        {
            get
            {
                return new ErrorType("40003", "Missing required parameter");
            }
        }

        public static ErrorType DUPLICATED_OAUTH_PROTOCOL_PARAMETER
        {
            get
            {
                return new ErrorType("40004", "Duplicated OAuth Protocol Parameter");
            }
        }

        /// <summary>
        /// Passes both values straight to the constructor, so null or empty codes and messages are
        /// kept as given.
        /// </summary>
        public static ErrorType NewError(string error_code, string error_message)
        {
            return new ErrorType(error_code, error_message);
        }
    }

    public class ErrorType
    {
        /// <summary>
        /// ErrorType has only one constructor, so these are null only when null was passed to it.
        /// </summary>
        private string error_code, error_message;

        #region "Property"

        /// <summary>
        /// Because Error returns a new instance on every read, changing a preset through this
        /// setter affects only that caller's copy.
        /// </summary>
        public string ERROR_CODE
        {
            get { return error_code; }
            set { error_code = value; }
        }

        public string ERROR_MESSAGE
        {
            get { return error_message; }
            set { error_message = value; }
        }

        #endregion "Property"

        public ErrorType(string error_code, string error_message)
        {
            this.error_code = error_code;
            this.error_message = error_message;
        }
    }
}
