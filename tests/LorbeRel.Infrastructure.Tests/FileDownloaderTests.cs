using System.Net;
using System.Net.Sockets;
using System.Text;
using LorbeRel.Infrastructure.Downloads;

namespace LorbeRel.Infrastructure.Tests;

public class FileDownloaderTests
{
    [Test]
    public async Task Json_is_read_from_the_server_and_a_missing_file_throws()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        _ = Task.Run(async () =>
        {
            while (http.IsListening)
            {
                var context = await http.GetContextAsync();
                var found = context.Request.Url!.AbsolutePath == "/config.json";
                context.Response.StatusCode = found ? 200 : 404;
                var body = Encoding.UTF8.GetBytes(found ? """{ "KillSwitch": "on" }""" : "");
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });

        using var downloader = new FileDownloader();
        var config = await downloader.GetJsonObjectAsync<Dictionary<string, string>>($"http://127.0.0.1:{port}/config.json", default);

        Assert.That(config!["KillSwitch"], Is.EqualTo("on"));
        Assert.ThrowsAsync<HttpRequestException>(() => downloader.GetFileContentAsync($"http://127.0.0.1:{port}/missing", default));
    }
}
