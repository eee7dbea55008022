/*
 * One GET route that runs the library on the request: the caller's address, a signature of the
 * query's data, the gateway code's message and check, and the query's time read in Vietnam as UTC.
 */
using GALREVAN.OrderService.Common;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;

var app = WebApplication.CreateBuilder(args).Build();
var converter = new DateTimeConverter(TimeZoneInfo.FindSystemTimeZoneById("Asia/Ho_Chi_Minh"));

app.MapGet("/", (HttpContext context, string key, string data, string code, DateTime time) => new
{
    ipAddress = Helpers.GetIpAddress(context),
    signature = Helpers.HmacSha512(key, data),
    message = Helpers.TransformViettelErrorCode(code),
    knownCode = Helpers.VerifyViettelErrorCodeExact(code),
    utcTime = converter.ConvertToUtc(time),
});

app.Run();
