using UnityEngine;
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

/// <summary>
/// The signed-in user and the user's own database (GetUser_FilePath()/user.db).
/// </summary>
public static class UserDataHelper
{
	public static string User_Name = string.Empty;
	/// <summary>
	/// The app's own brand id until sign-in.
	/// </summary>
	public static string Brand = "1";
	public static string PeopleName = string.Empty;
	public static string PhoneNumber = string.Empty;
	public static string Sex = string.Empty;
	/// <summary>
	/// "1" online, "0" offline.
	/// </summary>
	public static string Loginway = "0";
	/// <summary>
	/// [0] plans, [1] own products, [2] DIY mode, [4..5] offline sign-in limit.
	/// </summary>
	public static string Permissions = string.Empty;
	public static string Role = string.Empty;
	public static DateTime ExpirationTime = DateTime.MinValue;

	static SqliteConnection Open()
	{
		SqliteConnection conn = new SqliteConnection("Data Source=" + GlobeClass.GetUser_FilePath() + "/user.db");
		conn.Open();
		return conn;
	}

	public static void CreatUserSceneDataBase()
	{
		Directory.CreateDirectory(GlobeClass.GetUser_FilePath());
		using (SqliteConnection conn = Open())
		{
			DataHelper.Command(conn, "CREATE TABLE IF NOT EXISTS modes (mode_name TEXT PRIMARY KEY, mode_type TEXT)").ExecuteNonQuery();
			DataHelper.Command(conn, "CREATE TABLE IF NOT EXISTS plans (id INTEGER PRIMARY KEY AUTOINCREMENT, plan_name TEXT, scene_number TEXT, plan_time TEXT)").ExecuteNonQuery();
		}
	}

	public static int GetModeSumByType(string type)
	{
		using (SqliteConnection conn = Open())
		{
			return Convert.ToInt32(DataHelper.Command(conn, "SELECT COUNT(*) FROM modes WHERE mode_type = @p0", type).ExecuteScalar());
		}
	}

	public static bool InsertMode(string name, string type)
	{
		try
		{
			using (SqliteConnection conn = Open())
			{
				return DataHelper.Command(conn, "INSERT INTO modes (mode_name, mode_type) VALUES (@p0, @p1)", name, type).ExecuteNonQuery() == 1;
			}
		}
		catch (SqliteException)
		{
			return false;
		}
	}

	public static void DeleteModeByName(string name)
	{
		using (SqliteConnection conn = Open())
		{
			DataHelper.Command(conn, "DELETE FROM modes WHERE mode_name = @p0", name).ExecuteNonQuery();
		}
	}

	public static bool ExistsModeByName(string name)
	{
		using (SqliteConnection conn = Open())
		{
			return Convert.ToInt32(DataHelper.Command(conn, "SELECT COUNT(*) FROM modes WHERE mode_name = @p0", name).ExecuteScalar()) > 0;
		}
	}

	public static DataTable SelectModeByType(string type)
	{
		using (SqliteConnection conn = Open())
		{
			return DataHelper.Fill(DataHelper.Command(conn, "SELECT mode_name, mode_type FROM modes WHERE mode_type = @p0 ORDER BY mode_name", type));
		}
	}

	public static void InsertPlan(string plan_name, string scene_number, string plan_time)
	{
		using (SqliteConnection conn = Open())
		{
			DataHelper.Command(conn, "INSERT INTO plans (plan_name, scene_number, plan_time) VALUES (@p0, @p1, @p2)", plan_name, scene_number, plan_time).ExecuteNonQuery();
		}
	}

	public static DataTable GetPlan()
	{
		using (SqliteConnection conn = Open())
		{
			return DataHelper.Fill(DataHelper.Command(conn, "SELECT id, plan_name, scene_number, plan_time FROM plans ORDER BY id DESC"));
		}
	}
}
