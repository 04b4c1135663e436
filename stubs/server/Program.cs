// Stands in for the catalogue's web servers: serves the files under its content folder by request
// path, whatever the host name, so that the app's http_proxy setting can point at it; 404 for what
// it lacks. Listens on 127.0.0.1 only.
//
// Usage: server [--port N] [--root DIR]   (defaults: 8080, the content folder beside server.csproj)
// Prints "listening on 127.0.0.1:PORT" once ready, then "GET /path STATUS" for each request.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

string port = "8080";
string root = Path.Combine(AppContext.BaseDirectory, "../../../content");
for (int i = 0; i + 1 < args.Length; i += 2) {
	if (args[i] == "--port") {
		port = args[i + 1];
	} else if (args[i] == "--root") {
		root = args[i + 1];
	}
}
WebApplicationBuilder builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
WebApplication app = builder.Build();
app.Use(async (context, next) => {
	await next();
	Console.WriteLine(context.Request.Method + " " + context.Request.Path + " " + context.Response.StatusCode);
});
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.GetFullPath(root)), ServeUnknownFileTypes = true });
app.Urls.Add("http://127.0.0.1:" + port);
app.Start();
Console.WriteLine("listening on 127.0.0.1:" + port);
app.WaitForShutdown();
