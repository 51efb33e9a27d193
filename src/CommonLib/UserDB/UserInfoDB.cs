using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CommonLib.UserDB
{
    /// <summary>
    /// 用户列表 and the logged-in user. The list is Users.csv in the working folder, one user a
    /// line: name,password,level (lines whose level is not a number, like a header, are skipped).
    /// userLevel is -1 while nobody is logged in; 3 is the restricted level.
    /// </summary>
    public class UserInfoDB
    {
        private const int NoUser = -1;
        private const string FileName = "Users.csv";

        private class User
        {
            public string Password;
            public int Level;
        }

        public int userLevel = NoUser;

        /// <summary>
        /// The list is read at each login, so a missing file only means that nobody can log in.
        /// </summary>
        public UserInfoDB()
        {
        }

        /// <summary>
        /// Checks name and password against the list; a match sets userLevel to the user's level
        /// and gives true. A wrong one leaves userLevel as it is.
        /// </summary>
        public bool Login(string name, string password)
        {
            Dictionary<string, User> users = Load(FileName);
            User user;
            if (name == null || !users.TryGetValue(name.Trim(), out user) || user.Password != password) return false;
            userLevel = user.Level;
            return true;
        }

        private static Dictionary<string, User> Load(string file)
        {
            var users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(file)) return users;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] f = line.Split(',');
                int level;
                if (f.Length < 3 || !int.TryParse(f[2].Trim(), out level)) continue;
                users[f[0].Trim()] = new User { Password = f[1].Trim(), Level = level };
            }
            return users;
        }
    }
}
