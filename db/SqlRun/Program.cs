using System;
using System.IO;
using System.Text.RegularExpressions;
using Garletix.Stubs.SqlServer;

/// <summary>
/// Runs .sql files (T-SQL, batches split by GO lines; "-" reads standard input) through the
/// SQL Server stand-in, so db/schema.sql and db/seed.sql load the way the site's SQL runs.
/// Prints the rows of each result. Usage: mono SqlRun.exe "connection string" file.sql…
/// </summary>
static class SqlRun
{
    static int Main(string[] args)
    {
        using (var connection = new SqlServerConnection(args[0]))
        {
            connection.Open();
            for (int i = 1; i < args.Length; i++)
            {
                var text = args[i] == "-" ? Console.In.ReadToEnd() : File.ReadAllText(args[i]);
                foreach (var batch in Regex.Split(text, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim() == "") continue;
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = batch;
                        try
                        {
                            using (var reader = command.ExecuteReader())
                                do
                                    while (reader.Read())
                                        for (int c = 0; c < reader.FieldCount; c++)
                                            Console.Write(reader.GetValue(c) + (c + 1 < reader.FieldCount ? "\t" : "\n"));
                                while (reader.NextResult());
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine($"{args[i]}: {e.Message}\n--- sent:\n{TSql.Rewrite(batch)}");
                            return 1;
                        }
                    }
                }
            }
        }
        return 0;
    }
}
