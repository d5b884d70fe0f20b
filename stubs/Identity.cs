// Stands in for ASP.NET Identity: Microsoft.AspNet.Identity (UserManager, IdentityResult, password hashing),
// Microsoft.AspNet.Identity.EntityFramework (IdentityUser, IdentityRole, IdentityDbContext, here over Npgsql on the
// tables AspNetUsers, AspNetRoles, AspNetUserRoles, AspNetUserLogins), Microsoft.AspNet.Identity.Owin (SignInManager)
// and Entity Framework's DbSet.Find, Database.BeginTransaction and DbContextTransaction.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Npgsql;

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        /// <summary>
        /// Succeeded depends only on whether the error list is empty, so new IdentityResult()
        /// succeeds here; in ASP.NET Identity this constructor always gives a failure, and success
        /// comes from IdentityResult.Success.
        /// </summary>
        public IdentityResult(params string[] errors) { Errors = errors; }
        public bool Succeeded => !Errors.Any();
        public IEnumerable<string> Errors { get; }
    }

    public class UserLoginInfo
    {
        public UserLoginInfo(string loginProvider, string providerKey) { LoginProvider = loginProvider; ProviderKey = providerKey; }
        public string LoginProvider { get; }
        public string ProviderKey { get; }
    }

    /// <summary>Salted PBKDF2 (HMAC-SHA1, 1000 rounds): base64 of 0x00, 16 bytes of salt, 32 bytes of key.</summary>
    public class PasswordHasher
    {
        public string HashPassword(string password)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, 16, 1000))
                return Convert.ToBase64String(new byte[] { 0 }.Concat(kdf.Salt).Concat(kdf.GetBytes(32)).ToArray());
        }

        internal bool Verify(string hash, string password)
        {
            var bytes = Convert.FromBase64String(hash ?? "");
            if (bytes.Length != 49 || password == null)
                return false;
            using (var kdf = new Rfc2898DeriveBytes(password, bytes.Skip(1).Take(16).ToArray(), 1000))
                return kdf.GetBytes(32).SequenceEqual(bytes.Skip(17));
        }
    }

    public class UserManager<TUser> where TUser : IdentityUser, new()
    {
        private readonly IdentityDbContext<TUser> db;

        public UserManager(IdentityDbContext<TUser> db) { this.db = db; }

        public PasswordHasher PasswordHasher { get; } = new PasswordHasher();

        public Task<IdentityResult> CreateAsync(TUser user, string password)
        {
            if (db.FindUser("UserName", user.UserName) != null)
                return Result(0, "Name " + user.UserName + " is already taken.");
            user.PasswordHash = PasswordHasher.HashPassword(password);
            return Result(db.Execute("INSERT INTO AspNetUsers (Id, UserName, Email, PasswordHash) VALUES (@p0, @p1, @p2, @p3)",
                Guid.Parse(user.Id), user.UserName, user.Email, user.PasswordHash), "User not created.");
        }

        /// <summary>
        /// A userId that is not a GUID makes Guid.Parse throw here, where the Entity Framework user
        /// store of ASP.NET Identity just finds no user.
        /// </summary>
        public Task<TUser> FindByIdAsync(string userId) => Task.FromResult(db.FindUser("Id", Guid.Parse(userId)));

        public Task<TUser> FindByNameAsync(string userName) => Task.FromResult(db.FindUser("UserName", userName));

        public IList<string> GetRoles(string userId) => db.Read(
            "SELECT r.Name FROM AspNetUserRoles ur JOIN AspNetRoles r ON r.Id = ur.RoleId WHERE ur.UserId = @p0 ORDER BY r.Name",
            r => r.GetString(0), Guid.Parse(userId));

        public Task<IList<string>> GetRolesAsync(string userId) => Task.FromResult(GetRoles(userId));

        /// <summary>
        /// An unknown role, or one the user already holds, inserts no row and gives a failed
        /// result; ASP.NET Identity fails only for a role already held and throws for an unknown
        /// one.
        /// </summary>
        public Task<IdentityResult> AddToRoleAsync(string userId, string role) => Result(db.Execute(
            "INSERT INTO AspNetUserRoles (UserId, RoleId) SELECT @p0, Id FROM AspNetRoles WHERE Name = @p1 ON CONFLICT DO NOTHING",
            Guid.Parse(userId), role), "User not added to role " + role + ".");

        public Task<IdentityResult> RemoveFromRoleAsync(string userId, string role) => RemoveFromRolesAsync(userId, role);

        /// <summary>
        /// This succeeds even for roles the user does not hold, where ASP.NET Identity gives a
        /// failed result.
        /// </summary>
        public Task<IdentityResult> RemoveFromRolesAsync(string userId, params string[] roles)
        {
            db.Execute("DELETE FROM AspNetUserRoles WHERE UserId = @p0 AND RoleId IN (SELECT Id FROM AspNetRoles WHERE Name = ANY(@p1))",
                Guid.Parse(userId), roles);
            return Result(1, null);
        }

        public Task<IdentityResult> RemoveLoginAsync(string userId, UserLoginInfo login) => Result(db.Execute(
            "DELETE FROM AspNetUserLogins WHERE UserId = @p0 AND LoginProvider = @p1 AND ProviderKey = @p2",
            Guid.Parse(userId), login.LoginProvider, login.ProviderKey), "Login not removed.");

        public Task<IdentityResult> DeleteAsync(TUser user) =>
            Result(db.Execute("DELETE FROM AspNetUsers WHERE Id = @p0", Guid.Parse(user.Id)), "User not deleted.");

        private static Task<IdentityResult> Result(int rows, string error) =>
            Task.FromResult(rows > 0 ? new IdentityResult() : new IdentityResult(error));
    }
}

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string UserName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public ICollection<IdentityUserLogin> Logins { get; set; } = new List<IdentityUserLogin>();
    }

    public class IdentityRole
    {
        public string Name { get; set; }
    }

    public class IdentityUserLogin
    {
        public string LoginProvider { get; set; }
        public string ProviderKey { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>Users and roles in PostgreSQL; commands join the request's open DbContextTransaction, if any.</summary>
    public class IdentityDbContext<TUser> where TUser : IdentityUser, new()
    {
        private readonly List<TUser> found = new List<TUser>();

        public IdentityDbContext(string nameOrConnectionString, bool throwIfV1Schema)
        {
            Database = new Database(ConfigurationManager.ConnectionStrings[nameOrConnectionString]?.ConnectionString ?? nameOrConnectionString);
            Users = new DbSet<TUser>(id => Track(FindUser("Id", Guid.Parse(id))));
        }

        public Database Database { get; }

        public DbSet<TUser> Users { get; }

        /// <summary>
        /// Each read gives a fresh list, so adding a role to it stores nothing, unlike the Entity
        /// Framework set.
        /// </summary>
        public List<IdentityRole> Roles => Read("SELECT Name FROM AspNetRoles ORDER BY Name", r => new IdentityRole { Name = r.GetString(0) });

        /// <summary>Writes back the users found through Users.Find.</summary>
        public int SaveChanges() => found.Sum(u => Execute("UPDATE AspNetUsers SET UserName = @p1, Email = @p2, PasswordHash = @p3 WHERE Id = @p0",
            Guid.Parse(u.Id), u.UserName, u.Email, u.PasswordHash));

        /// <summary>
        /// Found users stay listed for the context's life, so every SaveChanges rewrites all of
        /// them, with only name, email and hash; changes to Logins are never saved, unlike with
        /// Entity Framework's change tracking.
        /// </summary>
        private TUser Track(TUser user)
        {
            if (user != null)
                found.Add(user);
            return user;
        }

        internal TUser FindUser(string column, object value)
        {
            var user = Read("SELECT Id, UserName, Email, PasswordHash FROM AspNetUsers WHERE " + column + " = @p0", r => new TUser
            {
                Id = r.GetGuid(0).ToString(),
                UserName = r.GetString(1),
                Email = r.IsDBNull(2) ? null : r.GetString(2),
                PasswordHash = r.IsDBNull(3) ? null : r.GetString(3)
            }, value).FirstOrDefault();
            if (user != null)
                user.Logins = Read("SELECT LoginProvider, ProviderKey FROM AspNetUserLogins WHERE UserId = @p0",
                    r => new IdentityUserLogin { LoginProvider = r.GetString(0), ProviderKey = r.GetString(1), UserId = user.Id }, Guid.Parse(user.Id));
            return user;
        }

        internal int Execute(string sql, params object[] args) => Run(sql, args, c => c.ExecuteNonQuery());

        internal List<T> Read<T>(string sql, Func<IDataRecord, T> map, params object[] args) => Run(sql, args, c =>
        {
            var rows = new List<T>();
            using (var reader = c.ExecuteReader())
                while (reader.Read())
                    rows.Add(map(reader));
            return rows;
        });

        private T Run<T>(string sql, object[] args, Func<NpgsqlCommand, T> run)
        {
            var transaction = DbContextTransaction.Current;
            var connection = transaction?.Connection ?? Database.Open();
            try
            {
                using (var command = new NpgsqlCommand(sql, connection, transaction?.Transaction))
                {
                    for (int i = 0; i < args.Length; i++)
                        command.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
                    return run(command);
                }
            }
            finally
            {
                if (transaction == null)
                    connection.Dispose();
            }
        }
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public enum SignInStatus { Success, Failure }

    public class SignInManager<TUser, TKey> where TUser : IdentityUser, new()
    {
        public SignInManager(UserManager<TUser> userManager, AuthenticationManager authenticationManager)
        {
            UserManager = userManager;
            AuthenticationManager = authenticationManager;
        }

        public UserManager<TUser> UserManager { get; }

        public AuthenticationManager AuthenticationManager { get; }

        public Task SignInAsync(TUser user, bool isPersistent, bool rememberBrowser)
        {
            AuthenticationManager.SignIn(user.Id, user.UserName, UserManager.GetRoles(user.Id), isPersistent);
            return Task.FromResult(0);
        }

        /// <summary>
        /// shouldLockout is ignored and there is no lockout or two-factor step, so only Success or
        /// Failure comes back.
        /// </summary>
        public async Task<SignInStatus> PasswordSignInAsync(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            var user = await UserManager.FindByNameAsync(userName);
            if (user == null || !UserManager.PasswordHasher.Verify(user.PasswordHash, password))
                return SignInStatus.Failure;
            await SignInAsync(user, isPersistent, false);
            return SignInStatus.Success;
        }
    }

    public static class OwinContextExtensions
    {
        public static TManager GetUserManager<TManager>(this OwinContext context) where TManager : class => context.Get<TManager>();
    }
}

namespace System.Data.Entity
{
    public class DbSet<T>
    {
        private readonly Func<string, T> find;

        public DbSet(Func<string, T> find) { this.find = find; }

        /// <summary>
        /// Only the first key value is used, where Entity Framework throws when the count of key
        /// values is wrong.
        /// </summary>
        public T Find(params object[] keyValues) => find(Convert.ToString(keyValues[0]));
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString) { this.connectionString = connectionString; }

        internal NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        /// <summary>Opens a transaction that the request's Identity commands join until Commit or Dispose.</summary>
        public DbContextTransaction BeginTransaction()
        {
            var connection = Open();
            return DbContextTransaction.Current = new DbContextTransaction { Connection = connection, Transaction = connection.BeginTransaction() };
        }
    }

    public class DbContextTransaction : IDisposable
    {
        internal NpgsqlConnection Connection;
        internal NpgsqlTransaction Transaction;

        internal static DbContextTransaction Current
        {
            get { return HttpContext.Current?.Items["DbContextTransaction"] as DbContextTransaction; }
            set { HttpContext.Current.Items["DbContextTransaction"] = value; }
        }

        public void Commit() => Transaction.Commit();

        public void Dispose()
        {
            Transaction.Dispose();
            Connection.Dispose();
            Current = null;
        }
    }
}
