/*
 * Static helpers with no shared state, so they can be called in any order. One resolves the
 * caller's IP address from the HTTP connection. Three compute keyed HMAC signatures, each with its
 * own text encoding. One maps a payment gateway's result codes to Vietnamese messages.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.OrderService.Common
{
    public class Helpers
    {
        public static string GetIpAddress(HttpContext context)
        {
            var remoteIpAddress = string.Empty;

            try
            {
                var remoteIp = context.Connection.RemoteIpAddress;
                if (remoteIp != null)
                {
                    if (remoteIp.IsIPv4MappedToIPv6)
                    {
                        remoteIp = remoteIp.MapToIPv4();
                    }
                    if (remoteIp.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        // A true IPv6 address goes through a blocking DNS lookup and is replaced
                        // by the host's first IPv4 address. If none exists the result is null,
                        // which leads to the empty string below; a lookup that throws lands in the
                        // catch and gives the fallback.
                        remoteIp = Dns.GetHostEntry(remoteIp).AddressList
                            .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                    }
                    if (remoteIp != null)
                    {
                        remoteIpAddress = remoteIp.ToString();
                    }

                    return remoteIpAddress;
                }
            }
            catch (Exception)
            {
            }
            return "127.0.1.1";
        }

        /// <summary>
        /// Key and data are ASCII-encoded, so any non-ASCII character is hashed as '?'. The 20-byte
        /// digest becomes 28 Base64 characters ending in one '=', which is replaced by "%3d", so
        /// the result is always 30 characters.
        /// </summary>
        public static string HmacSha1(string key, string inputData)
        {
            var encoding = new ASCIIEncoding();
            byte[] byteKey = encoding.GetBytes(key);
            byte[] byteSecureRequest = encoding.GetBytes(inputData);
            using (var hash = new HMACSHA1(byteKey))
            {
                return Convert.ToBase64String(hash.ComputeHash(byteSecureRequest)).Replace("=", "%3d").Replace(" ", "+");
            }
        }

        /// <summary>
        /// Gen SHA256, dạng lower case
        /// </summary>
        public static string HmacSha256(string key, string inputData)
        {
            // Key and data are UTF-8 encoded. Each digest byte becomes two lowercase hex digits
            // ("x2" turns 10 into "0a"), so the 32-byte result is always 64 characters.
            var hash = new StringBuilder();
            var keyBytes = Encoding.UTF8.GetBytes(key);
            var inputBytes = Encoding.UTF8.GetBytes(inputData);
            using (var hmac = new HMACSHA256(keyBytes))
            {
                var hashValue = hmac.ComputeHash(inputBytes);
                foreach (var theByte in hashValue)
                {
                    hash.Append(theByte.ToString("x2"));
                }
            }

            return hash.ToString();
        }

        /// <summary>
        /// Gen SHA512, dạng lower case
        /// </summary>
        public static string HmacSha512(string key, string inputData)
        {
            // Works the same way as HmacSha256, but the digest is 64 bytes, so the output is
            // always 128 lowercase hex characters.
            var hash = new StringBuilder();
            var keyBytes = Encoding.UTF8.GetBytes(key);
            var inputBytes = Encoding.UTF8.GetBytes(inputData);
            using (var hmac = new HMACSHA512(keyBytes))
            {
                var hashValue = hmac.ComputeHash(inputBytes);
                foreach (var theByte in hashValue)
                {
                    hash.Append(theByte.ToString("x2"));
                }
            }

            return hash.ToString();
        }

        /// <summary>
        /// Some codes share a message ("22" with "V02", "21" with "685"). The code "99", a null
        /// code and any unlisted code all return the same generic unknown-error text, so callers
        /// cannot tell these cases apart from the message.
        /// </summary>
        public static string TransformViettelErrorCode(string errorCode)
        {
            switch (errorCode)
            {
                case "00":
                    return "Giao dịch thành công";
                case "22":
                case "V02":
                    return "Khách hàng nhập sai OTP tại CTT";
                case "V01":
                    return "Sai check_sum";
                case "V03":
                    return "OTP hết hạn";
                case "21":
                case "685":
                    return "Khách hàng nhập sai mật khẩu (mã PIN)";
                case "16":
                    return "Khách hàng không đủ số dư để thanh toán";
                case "W04":
                    return "Kết nối timeout (bao gồm trường hợp người dùng không thao tác trên web CTT thì sau 3 phút sẽ bị redirect về trang web thanh toán)";
                case "V04":
                    return "Có lỗi khi truy vấn hệ thống tại VIETTEL";
                case "V05":
                    return "Không xác nhận được giao dịch (Gọi sang API xác nhận giao dịch của đối tác thất bại)";
                case "V06":
                    return "Khách hàng hủy thanh toán";
                case "S_MAINTAIN":
                    return "CTT bảo trì";
                case "99":
                    return "Lỗi không xác định";
                case "M01":
                    return "Mã đối tác chưa được đăng ký (liên hệ kỹ thuật Viettel để kiểm tra)";
                case "M02":
                    return "Chưa thiết lập tài khoản nhận tiền cho đối tác (liên hệ kỹ thuật Viettel)";
                case "M03":
                    return "Hình thức thanh toán không phù hợp (liên hệ kỹ thuật Viettel)";
                case "M04":
                    return "Ảnh QR bị lỗi hoặc không đọc được giá trị cần thiết từ ảnh";
                case "813":
                    return "Lỗi kết nối tới CTT";
                case "P48":
                    return "Giao dịch không thành công do gói cước ViettelPay của khách hàng chưa được nâng cấp, vui lòng truy cập ứng dụng ViettelPay để được hướng dẫn nâng cấp gói cước.";
                default:
                    return "Lỗi không xác định";
            }
        }
    }
}
