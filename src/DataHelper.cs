using UnityEngine;
using System;
using System.Data;
using Mono.Data.Sqlite;

/// <summary>
/// The app's database (persistentDataPath/data.db): the synced scenes and each user's sign-in record.
/// </summary>
public class DataHelper
{
	/// <summary>
	/// Opened by the constructor; the caller closes it.
	/// </summary>
	public SqliteConnection SqlConn;

	public DataHelper()
	{
		SqlConn = Open();
	}

	public void InsertScene(string id, string number, string image, string version, string text, string function, string style, string productCate, string url, string path, string istour, string clicksum, string area)
	{
		Command(SqlConn, "INSERT OR REPLACE INTO scene (id, scene_number, scene_image, scene_version, scene_text, scene_function, scene_style, scene_productcate, scene_url, scene_path, scene_istour, scene_clicksum, scene_area) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
			id, number, image, version, text, function, style, productCate, url, path, istour, clicksum, area).ExecuteNonQuery();
	}

	public void UpdateSceneClick(string id, string count)
	{
		Command(SqlConn, "UPDATE scene SET scene_clicksum = @p1 WHERE id = @p0", id, count).ExecuteNonQuery();
	}

	/// <summary>
	/// Opens the database, creating its tables when missing.
	/// </summary>
	static SqliteConnection Open()
	{
		SqliteConnection conn = new SqliteConnection("Data Source=" + Application.persistentDataPath + "/data.db");
		conn.Open();
		Command(conn, "CREATE TABLE IF NOT EXISTS scene (id TEXT PRIMARY KEY, scene_number TEXT, scene_image TEXT, scene_version TEXT, scene_text TEXT, scene_function TEXT, scene_style TEXT, scene_productcate TEXT, scene_url TEXT, scene_path TEXT, scene_istour TEXT, scene_clicksum INTEGER, scene_area TEXT)").ExecuteNonQuery();
		Command(conn, "CREATE TABLE IF NOT EXISTS users (user TEXT PRIMARY KEY, brand TEXT, permissions TEXT, exptime TEXT, role TEXT)").ExecuteNonQuery();
		return conn;
	}

	/// <summary>
	/// A command whose values are bound as @p0, @p1, ...
	/// </summary>
	internal static SqliteCommand Command(SqliteConnection conn, string sql, params object[] values)
	{
		SqliteCommand cmd = new SqliteCommand(sql, conn);
		for (int i = 0; i < values.Length; i++)
		{
			cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
		}
		return cmd;
	}

	internal static DataTable Fill(SqliteCommand cmd)
	{
		DataTable dt = new DataTable();
		using (SqliteDataReader reader = cmd.ExecuteReader())
		{
			dt.Load(reader);
		}
		return dt;
	}

	public static void CreateAllSceneDataBase()
	{
		Open().Close();
	}

	public static void DeleteAllScene()
	{
		using (SqliteConnection conn = Open())
		{
			Command(conn, "DELETE FROM scene").ExecuteNonQuery();
		}
	}

	public static void AddSceneClick(string id)
	{
		using (SqliteConnection conn = Open())
		{
			Command(conn, "UPDATE scene SET scene_clicksum = scene_clicksum + 1 WHERE id = @p0", id).ExecuteNonQuery();
		}
	}

	public static DataTable GetSceneClick()
	{
		using (SqliteConnection conn = Open())
		{
			return Fill(Command(conn, "SELECT id, scene_clicksum FROM scene"));
		}
	}

	const string SceneColumns = "SELECT id, scene_number, scene_image, scene_path, scene_istour, scene_area, scene_clicksum FROM scene";

	/// <summary>
	/// ORDER BY for a Sort toggle's name: "Hot" most opened first, otherwise ("New") newest first.
	/// </summary>
	static string OrderBy(string sort)
	{
		if (sort == "Hot")
		{
			return " ORDER BY scene_clicksum DESC, CAST(id AS INTEGER) DESC";
		}
		return " ORDER BY CAST(id AS INTEGER) DESC";
	}

	/// <summary>
	/// Scenes of the given type ids ("all" = any); a scene's type columns may list several ids, comma separated.
	/// </summary>
	public static DataTable SelectSceneByTypeAndStyle(string function, string style, string productCate, bool is720, string sort)
	{
		string where = " WHERE (@p0 = 'all' OR ',' || scene_function || ',' LIKE '%,' || @p0 || ',%')"
			+ " AND (@p1 = 'all' OR ',' || scene_style || ',' LIKE '%,' || @p1 || ',%')"
			+ " AND (@p2 = 'all' OR ',' || scene_productcate || ',' LIKE '%,' || @p2 || ',%')"
			+ " AND (@p3 = 0 OR scene_istour = '1')";
		using (SqliteConnection conn = Open())
		{
			return Fill(Command(conn, SceneColumns + where + OrderBy(sort), function, style, productCate, is720 ? 1 : 0));
		}
	}

	/// <summary>
	/// Scenes whose number or text contains the text.
	/// </summary>
	public static DataTable SelectSceneByText(string text, string sort)
	{
		using (SqliteConnection conn = Open())
		{
			return Fill(Command(conn, SceneColumns + " WHERE scene_number LIKE @p0 OR scene_text LIKE @p0" + OrderBy(sort), "%" + text + "%"));
		}
	}

	public static void SetBrandAndIsInvitecode(string user, string brand, string permissions, string exptime, string role)
	{
		using (SqliteConnection conn = Open())
		{
			Command(conn, "INSERT OR REPLACE INTO users (user, brand, permissions, exptime, role) VALUES (@p0, @p1, @p2, @p3, @p4)", user, brand, permissions, exptime, role).ExecuteNonQuery();
		}
	}

	static string GetUserValue(string column, string user)
	{
		using (SqliteConnection conn = Open())
		{
			object value = Command(conn, "SELECT " + column + " FROM users WHERE user = @p0", user).ExecuteScalar();
			return value == null || value == DBNull.Value ? string.Empty : value.ToString();
		}
	}

	public static string GetBrand(string user)
	{
		return GetUserValue("brand", user);
	}

	public static string GetExptime(string user)
	{
		return GetUserValue("exptime", user);
	}

	public static string GetPermissions(string user)
	{
		return GetUserValue("permissions", user);
	}

	public static string GetRole(string user)
	{
		return GetUserValue("role", user);
	}
}
