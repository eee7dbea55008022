/*
 * Static helpers that need no instance: they find the caller's IPv4 address, make keyed-hash
 * signatures, and map the payment gateway's result codes to Vietnamese messages. The three hash
 * methods all encode the key and the data, hash them and format the bytes as text. They differ in
 * text encoding and output form, so callers must pick the one whose format the other side expects.
 * The message switch and the known-code check list the same codes and must be changed together.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net;

namespace GALREVAN.OrderService.Common
{
    public class Helpers
    {
        #region Network
        /// <summary>
        /// Returns the remote address as IPv4 text. An IPv4-mapped IPv6 address is mapped back to
        /// IPv4; any other IPv6 address is resolved by a reverse DNS lookup, and the first IPv4 entry
        /// found is used.
        /// </summary>
        public static string GetIpAddress(HttpContext context)
        {
            string ipAddress = string.Empty;
            try
            {
                IPAddress? remoteIp = context.Connection.RemoteIpAddress;
                if (remoteIp != null)
                {
                    if (remoteIp.IsIPv4MappedToIPv6)
                    {
                        remoteIp = remoteIp.MapToIPv4();
                    }
                    if (remoteIp.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        // The lookup can block or throw. A throw lands in the catch and yields the
                        // fallback, while a host with no IPv4 entry leaves remoteIp null.
                        remoteIp = Dns.GetHostEntry(remoteIp).AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                    }
                    if (remoteIp != null)
                    {
                        ipAddress = remoteIp.ToString();
                    }
                    // Reached only when a remote address exists, so the result here is the IPv4
                    // text or an empty string, never the fallback.
                    return ipAddress;
                }
            }
            catch (Exception)
            {
            }
            // Returned when the connection has no remote address or when any step threw.
            return "127.0.1.1";
        }
        #endregion

        #region Cryptography
        public static string HmacSha1(string key, string inputData)
        {
            // ASCIIEncoding turns each non-ASCII character into '?', so such input hashes
            // differently than under UTF-8.
            ASCIIEncoding encoding = new ASCIIEncoding();

            byte[] keyBytes = encoding.GetBytes(key);
            byte[] messageBytes = encoding.GetBytes(inputData);

            using (var hmac = new HMACSHA1(keyBytes))
            {
                var computedHash = hmac.ComputeHash(messageBytes);
                // A 20-byte SHA-1 digest is 28 Base64 characters ending in one '=', and that
                // character is written as %3d.
                return Convert.ToBase64String(computedHash).Replace("=", "%3d").Replace(" ", "+");
            }
        }
        /// <summary>
        /// Key and data are UTF-8 encoded, and the 32-byte digest becomes 64 lowercase hex
        /// characters.
        /// </summary>
        public static string HmacSha256(string key, string inputData)
        {
            var sb = new StringBuilder();
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key));
            var hashValues = hmac.ComputeHash(Encoding.UTF8.GetBytes(inputData));
            foreach (var theByte in hashValues)
            {
                sb.Append(theByte.ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Works the same way, but the 64-byte digest gives 128 lowercase hex characters.
        /// </summary>
        public static string HmacSha512(string key, string inputData)
        {
            var sb = new StringBuilder();
            using var hmac = new HMACSHA512(Encoding.UTF8.GetBytes(key));
            var hashValues = hmac.ComputeHash(Encoding.UTF8.GetBytes(inputData));
            foreach (var theByte in hashValues)
            {
                sb.Append(theByte.ToString("x2"));
            }
            return sb.ToString();
        }

        #endregion
        #region Viettel
        /// <summary>
        /// Matching is exact and case-sensitive. A null code, an unknown code and "99" all return
        /// the same generic message, so the text alone cannot tell a known code from an unknown
        /// one.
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
                case "P48":
                    return "Giao dịch không thành công do gói cước ViettelPay của khách hàng chưa được nâng cấp, vui lòng truy cập ứng dụng ViettelPay để được hướng dẫn nâng cấp gói cước.";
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
                default:
                    return "Lỗi không xác định";
            }
        }
        /// <summary>
        /// Returns true only for the codes the message switch names, which lets callers tell a
        /// recognized "99" from an unknown code. A null code returns false.
        /// </summary>
        public static bool VerifyViettelErrorCodeExact(string errorCode)
        {
            switch (errorCode)
            {
                case "00":
                case "22":
                case "V02":
                case "V01":
                case "V03":
                case "21":
                case "685":
                case "16":
                case "W04":
                case "V04":
                case "V05":
                case "V06":
                case "S_MAINTAIN":
                case "99":
                case "M01":
                case "M02":
                case "M03":
                case "M04":
                case "813":
                case "P48":
                    return true;
                default:
                    return false;
            }
        }

        #endregion

    }
}
