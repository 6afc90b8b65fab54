// Plain stand-in of the game's server (a game's server is not rebuilt): answers services.php and pvp.php from memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class Server
    {
        class User { public string Pass; public string Data; }
        class Player { public string Id; public string Name; public int Trophy; public string Card; }

        // One in-memory store for the life of the process, guarded by Gate.
        static readonly object Gate = new object();
        static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        static readonly List<Player> Players = new List<Player>(); // insertion order settles ties

        public static WebApplication Start(int port)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions());
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture));
            WebApplication app = builder.Build();
            // Proxy-form requests (absolute URI) arrive with the URI's path; dispatch on its last segment.
            app.MapPost("{**path}", (Func<HttpContext, string, Task<IResult>>)Handle);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static void Main(string[] args)
        {
            int port = 8099;
            if (args.Length > 0) port = int.Parse(args[0], CultureInfo.InvariantCulture);
            WebApplication app = Start(port);
            Console.WriteLine("GameServer stand-in listening on http://127.0.0.1:" + port);
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        static async Task<IResult> Handle(HttpContext ctx, string path)
        {
            IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
            string last = (path ?? "").TrimEnd('/');
            last = last.Substring(last.LastIndexOf('/') + 1);
            string command = form["command"].ToString();
            string answer;
            lock (Gate)
            {
                if (last == "services.php") answer = Services(command, form);
                else if (last == "pvp.php") answer = Pvp(command, form);
                else return Results.NotFound();
            }
            return Results.Text(answer, "text/plain", Encoding.UTF8);
        }

        static string Services(string command, IFormCollection form)
        {
            string id = form["userid"].ToString();
            string pass = form["userpass"].ToString();
            User user;
            bool ok = Users.TryGetValue(id, out user) && user.Pass == pass;
            switch (command)
            {
                case "signup":
                    if (user != null) return "exist";
                    Users[id] = new User { Pass = pass };
                    return "signup";
                case "signin":
                    return ok ? "logedin" : "failed";
                case "save":
                    if (!ok) return "failed";
                    user.Data = form["userdata"].ToString();
                    return "saved";
                case "load":
                    return ok && !string.IsNullOrEmpty(user.Data) ? user.Data : "empty  ";
                default:
                    return "unknown command";
            }
        }

        static string Pvp(string command, IFormCollection form)
        {
            string id = form["uniqueid"].ToString();
            Player me = Players.FirstOrDefault(p => p.Id == id);
            switch (command)
            {
                case "updatePvpData":
                    if (me == null) { me = new Player { Id = id }; Players.Add(me); }
                    me.Name = form["username"].ToString();
                    me.Trophy = Int(form, "trophy");
                    me.Card = form["pvpCard"].ToString();
                    return "updated";
                case "getMyTrophy":
                    return me == null ? "0" : me.Trophy.ToString(CultureInfo.InvariantCulture);
                case "getMyRank":
                {
                    List<Player> ranked = InRange(form);
                    int place = me == null ? -1 : ranked.IndexOf(me);
                    return (place + 1).ToString(CultureInfo.InvariantCulture); // 0 when not ranked there
                }
                case "getEnemy":
                {
                    int trophy = Int(form, "trophy");
                    Player enemy = Players.OrderBy(p => Math.Abs((long)p.Trophy - trophy)).FirstOrDefault();
                    return enemy == null ? "" : enemy.Name + "|" + enemy.Card;
                }
                case "showPvpData":
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (Player p in InRange(form).Take(10)) // the game has ten labels: the top ten
                        sb.Append(p.Name).Append('-').Append(p.Trophy.ToString(CultureInfo.InvariantCulture)).Append('|');
                    return sb.ToString();
                }
                default:
                    return "unknown command";
            }
        }

        // Players with trophies in [minTrophy, maxTrophy], most trophies first (stable on ties).
        static List<Player> InRange(IFormCollection form)
        {
            int min = Int(form, "minTrophy");
            int max = Int(form, "maxTrophy");
            return Players.Where(p => p.Trophy >= min && p.Trophy <= max).OrderByDescending(p => p.Trophy).ToList();
        }

        static int Int(IFormCollection form, string key)
        {
            int value;
            return int.TryParse(form[key].ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
