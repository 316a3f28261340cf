// A stand-in for a Consul agent's HTTP API, not Consul itself: it holds only the calls that
// VelraTro.Consul makes through the Consul package (key-value put and get, legacy ACL create and
// list), keeps its data in memory while it runs and enforces no ACL.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

WebApplication app = WebApplication.Create(args);
ConcurrentDictionary<string, JsonObject> values = new ConcurrentDictionary<string, JsonObject>();
ConcurrentDictionary<string, JsonObject> tokens = new ConcurrentDictionary<string, JsonObject>();
long index = 0;

// A key may hold '/', so the route takes the rest of the path.
app.MapPut("/v1/kv/{**key}", async (string key, HttpRequest request) =>
{
    using MemoryStream body = new MemoryStream();
    await request.Body.CopyToAsync(body);
    long modifyIndex = Interlocked.Increment(ref index);
    values.AddOrUpdate(key,
        _ => Entry(key, body.ToArray(), modifyIndex, modifyIndex),
        (_, old) => Entry(key, body.ToArray(), (long)old["CreateIndex"], modifyIndex));
    return Results.Json(true);
});

app.MapGet("/v1/kv/{**key}", (string key, HttpResponse response) =>
{
    if (!values.TryGetValue(key, out JsonObject entry))
    {
        return Results.NotFound();
    }

    response.Headers["X-Consul-Index"] = entry["ModifyIndex"].ToString();
    return Results.Json(new JsonArray(entry.DeepClone()));
});

app.MapPut("/v1/acl/create", async (HttpRequest request) =>
{
    JsonNode body = await JsonNode.ParseAsync(request.Body);
    string id = Guid.NewGuid().ToString();
    tokens[id] = new JsonObject
    {
        ["ID"] = id,
        ["Name"] = body["Name"]?.DeepClone(),
        ["Type"] = body["Type"]?.DeepClone() ?? "client",
        ["Rules"] = body["Rules"]?.DeepClone()
    };
    return Results.Json(new JsonObject { ["ID"] = id });
});

app.MapGet("/v1/acl/list", () => Results.Json(new JsonArray(tokens.Values.Select(entry => entry.DeepClone()).ToArray())));

app.Run();

static JsonObject Entry(string key, byte[] value, long createIndex, long modifyIndex) => new()
{
    ["Key"] = key,
    ["Value"] = Convert.ToBase64String(value),
    ["Flags"] = 0,
    ["CreateIndex"] = createIndex,
    ["ModifyIndex"] = modifyIndex,
    ["LockIndex"] = 0
};
