using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using Npgsql;

namespace ZENTEVEL.DAL
{
    /// <summary>
    /// The one helper over Npgsql: every value goes in as a parameter (@name), taken from the
    /// properties of <c>args</c>; rows are mapped to a class by column name, ignoring case.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Read from configuration on every call.
        /// </summary>
        public static string ConnectionString => ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

        public static NpgsqlConnection Open()
        {
            // Callers of Open and Command own what they get and must dispose it.
            var connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        public static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object args)
        {
            var command = new NpgsqlCommand(sql, connection);
            if (args != null)
            {
                foreach (var property in args.GetType().GetProperties())
                    command.Parameters.AddWithValue(property.Name, property.GetValue(args) ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>Runs a statement and returns the number of rows it touched.</summary>
        public static int Execute(string sql, object args = null)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
                return command.ExecuteNonQuery();
        }

        /// <summary>First column of the first row, converted to T (default when there is none).</summary>
        public static T Scalar<T>(string sql, object args = null)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
                return ConvertTo<T>(command.ExecuteScalar());
        }

        /// <summary>Every row mapped to T.</summary>
        public static List<T> Query<T>(string sql, object args = null) where T : new()
        {
            var list = new List<T>();
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
            using (var reader = command.ExecuteReader())
            {
                var properties = new PropertyInfo[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                    properties[i] = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                while (reader.Read())
                {
                    var row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A NULL value leaves the property as new T() set it.
                        if (properties[i] != null && properties[i].CanWrite && !reader.IsDBNull(i))
                            properties[i].SetValue(row, ConvertTo(reader.GetValue(i), properties[i].PropertyType));
                    }
                    list.Add(row);
                }
            }
            return list;
        }

        /// <summary>The first row mapped to T, or null.</summary>
        public static T Single<T>(string sql, object args = null) where T : class, new()
        {
            var rows = Query<T>(sql, args);
            // Later rows are dropped; without ORDER BY, which row comes first is not fixed.
            return rows.Count > 0 ? rows[0] : null;
        }

        public static T ConvertTo<T>(object value)
        {
            var converted = ConvertTo(value, typeof(T));
            return converted == null ? default(T) : (T)converted;
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
                return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // A value already of the target type is returned as it is.
            if (target.IsInstanceOfType(value))
                return value;
            // A Guid is parsed from the value's text.
            if (target == typeof(Guid))
                return Guid.Parse(value.ToString());
            if (target == typeof(string))
                return value.ToString();
            // An enum is built from the value's integer.
            if (target.IsEnum)
                return Enum.ToObject(target, Convert.ToInt32(value));
            // Throws when the value cannot be converted to the target type.
            return Convert.ChangeType(value, target);
        }
    }
}
