/*
 * End-to-end tests that start the built PriroNix.dll with `dotnet`, each in a fresh temporary
 * directory holding a small HTML page. They then check the exit code, the SQLite statistics file,
 * the log, the screenshot, the CSV export and the mail. Jouer writes a scenario that opens the
 * page and hands it to Lancer, which runs the process and returns its exit code with stdout and
 * stderr combined. Lignes reads rows back from the database the run left in the same directory.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using netDumbster.smtp;
using Xunit;


namespace PriroNix.Tests
{
    /// <summary>
    /// Each test starts the built PriroNix.dll as its own process in its own temporary working
    /// directory, with a scenario named after that directory, against a page opened through file://.
    /// </summary>
    public class PriroNixTests : IDisposable
    {
        /// <summary>
        /// Each control writes a visible result that GetTextCompare lines can check: typing in
        /// #champ copies the value into #echo, the button puts 'ok' in #clic, and the script copies
        /// the query parameter 'a' into #requete.
        /// </summary>
        private const string Page = "<html><body>"
            + "<input id='champ' name='q' oninput=\"document.getElementById('echo').textContent=this.value\"><span id='echo'></span>"
            + "<button id='bouton' onclick=\"document.getElementById('clic').textContent='ok'\">Go</button><span id='clic'></span>"
            + "<span id='requete'></span><script>document.getElementById('requete').textContent=new URLSearchParams(location.search).get('a')</script>"
            + "</body></html>";

        /// <summary>
        /// Created once per test instance, so runs never share files; Nom, the folder name, is also
        /// the scenario base name from which the database, log and screenshot names are built.
        /// </summary>
        private readonly string dossier = Directory.CreateTempSubdirectory("prironix_").FullName;
        private string Nom => Path.GetFileName(dossier);
        private string Url => new Uri(Path.Combine(dossier, "page.html")).AbsoluteUri;

        public PriroNixTests()
        {
            File.WriteAllText(Path.Combine(dossier, "page.html"), Page);
        }

        public void Dispose()
        {
            Directory.Delete(dossier, true);
            // Besides the folder, removes a log named after the scenario in the system temp
            // directory.
            File.Delete(Path.Combine(Path.GetTempPath(), Nom + "_PriroNix.log"));
        }

        private (int rc, string sortie) Lancer(params string[] arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = dossier, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PriroNix.dll"));
            foreach (string argument in arguments) info.ArgumentList.Add(argument);

            using Process process = Process.Start(info);
            // Stderr is read asynchronously while stdout is read to the end, so neither pipe can
            // fill and stall the child before WaitForExit.
            var erreur = process.StandardError.ReadToEndAsync();
            string sortie = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, sortie + erreur.Result);
        }

        // Ecrit le scenario (Chrome, wait 1 s, ouverture de la page, puis les lignes) et le lance
        private (int rc, string sortie) Jouer(string fichier, params string[] lignes)
        {
            // Every scenario starts with these three lines; the '?a=b' query is what makes
            // #requete show 'b'.
            string[] debut = { "ConfigNavigateur=Chrome", "ConfigWaitImplicit=1", "NavigateToUrl=" + Url + "?a=b" };
            File.WriteAllLines(Path.Combine(dossier, fichier), debut.Concat(lignes));
            return Lancer(fichier);
        }

        /// <summary>
        /// Opens the database named Nom.txt.sqllite in the working directory, so it fits scenarios
        /// written at the top level, and returns every column of each row as a string.
        /// </summary>
        private List<string[]> Lignes(string sql)
        {
            using SQLiteConnection connexion = new SQLiteConnection("Data Source=" + Path.Combine(dossier, Nom + ".txt.sqllite"));
            connexion.Open();
            using SQLiteDataReader lecteur = new SQLiteCommand(sql, connexion).ExecuteReader();
            List<string[]> lignes = new List<string[]>();
            while (lecteur.Read())
            {
                lignes.Add(Enumerable.Range(0, lecteur.FieldCount).Select(i => lecteur.GetValue(i).ToString()).ToArray());
            }
            return lignes;
        }

        [Fact]
        public void Aide_ListeLesMotsClesEtSortAvec0()
        {
            var (rc, sortie) = Lancer("-h");

            Assert.Equal(0, rc);
            Assert.Contains("SendKeyElementCryptedById avec 2 parametres", sortie);
            Assert.Contains("ConfigMail=from=fromDisplayName=subject=message=AdresseMail=sSmtpServer=port", sortie);
        }

        [Fact]
        public void Crypte_LaSortieDeMoinsESaisitLeSecretEnClair()
        {
            var (rc, sortie) = Lancer("-e", "MotDePasse!42");
            // The encrypted text is taken from the last output line; because each encryption uses
            // a fresh random nonce its value can't be asserted, so it is fed back to
            // SendKeyElementCryptedById and #echo must show the clear secret.
            string crypte = sortie.Trim().Split('\n').Last().Trim();

            Assert.Equal(0, rc);
            Assert.DoesNotContain("MotDePasse", crypte);
            Assert.Equal(0, Jouer(Nom + ".txt", "SendKeyElementCryptedById=champ=" + crypte, "GetTextCompareElementById=echo=MotDePasse!42").rc);
        }

        [Fact]
        public void Scenario_CompletEnregistreLeRunChaqueStepLaLogEtLaCapture()
        {
            string[] lignes = { "Checkurl=" + Url, "ClickElementByid=bouton", "GetTextCompareElementById=clic=ok",
                "SendKeyElementByCssSelector=input[name=q]=bonjour", "GetTextCompareElementById=echo=bonjour",
                "GetElementExistByCssSelector=input[name=q]", "GetTextCompareElementById=requete=b", "Wait=1", "PrintScreen=page.png" };

            Assert.Equal(0, Jouer(Nom + ".txt", lignes).rc);

            Assert.Equal("COMPLETE", Assert.Single(Lignes("select Status from tableStatistique"))[0]);
            List<string[]> steps = Lignes("select StepName, Status from tableStatistiqueStep");
            // The three opening lines from Jouer are recorded as steps too, so nine lines give
            // twelve rows.
            Assert.Equal(lignes.Length + 3, steps.Count);
            Assert.All(steps, step => Assert.Equal("SUCCESS", step[1]));
            Assert.Equal("PrintScreen=page.png", steps.Last()[0]);
            Assert.Contains("INFO : traitement de Wait=1", File.ReadAllText(Path.Combine(dossier, Nom + "_PriroNix.log")));
            // The screenshot is written to the working directory with the scenario name as prefix.
            Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(dossier, Nom + "_page.png"))[0]);
        }

        [Fact]
        public void Statistiques_DeuxRunsDUnScenarioDansUnDossierExportesEnCsv()
        {
            Directory.CreateDirectory(Path.Combine(dossier, "scenarios"));
            string fichier = Path.Combine("scenarios", Nom + ".txt");

            // The same scenario file runs twice, the second time straight through Lancer, and then
            // '-s' exports its statistics, which is why the CSV must hold a header and exactly two
            // rows.
            Assert.Equal(0, Jouer(fichier, "ClickElementByid=bouton", "GetTextCompareElementById=clic=ok").rc);
            Assert.Equal(0, Lancer(fichier).rc);
            Assert.Equal(0, Lancer("-s", fichier).rc);

            string[] csv = File.ReadAllLines(Directory.GetFiles(dossier, "*_ExportDataCsv_" + Nom + ".txt.csv").Single());
            Assert.Equal("Start Date;End Date;Fichier de configuration;Step Total; Step Executé;Status;Temps Total Exec", csv[0]);
            Assert.Equal(3, csv.Length);
            Assert.All(csv.Skip(1), ligne =>
            {
                string[] colonnes = ligne.Split(';');
                // Columns 2 to 5: scenario file name, total and executed step counts, and status.
                Assert.Equal(new[] { Nom + ".txt", "3", "3", "COMPLETE" }, colonnes[2..6]);
            });
        }

        [Fact]
        public void Mail_EnvoieLeMessageEtLaLogATousLesDestinataires()
        {
            using SimpleSmtpServer serveur = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
            // Fields follow the order printed by '-h': from, display name, subject, message,
            // recipients separated by ';', server, port.
            string configMail = "ConfigMail=testeur@test.example=Testeur=Rapport=Bonjour le rapport=un@test.example;deux@test.example=127.0.0.1=" + serveur.Configuration.Port;

            Assert.Equal(0, Jouer(Nom + ".txt", configMail, "ClickElementByid=bouton").rc);

            SmtpMessage mail = Assert.Single(serveur.ReceivedEmail);
            Assert.Equal(new[] { "un@test.example", "deux@test.example" }, mail.ToAddresses.Select(adresse => adresse.Address));
            string corps = mail.MessageParts[0].BodyData;
            Assert.Contains("Bonjour le rapport", corps);
            // The mail body carries the run log as well as the configured message.
            Assert.Contains("INFO : traitement de ClickElementByid=bouton", corps);

            // Serveur arrete : l'echec du mail garde le code du step en erreur
            serveur.Stop();
            Assert.Equal(25, Jouer(Nom + ".txt", configMail, "GetElementExistById=absent").rc);
        }

        /// <summary>
        /// Each failing line follows a successful click, so it is the last recorded step; the
        /// crypted case passes text that is not output of EncryptString, so decryption throws.
        /// </summary>
        [Theory]
        [InlineData("ClickElementByid=absent", 23)]
        [InlineData("GetElementExistById=absent", 25)]
        [InlineData("GetTextCompareElementById=clic=autre", 20)]
        [InlineData("SendKeyElementCryptedById=champ=UGFzQ3J5cHRl", 24)]
        public void StepEnEchec_FinitAvecSonCodeEtUneLigneERROR(string ligne, int code)
        {
            Assert.Equal(code, Jouer(Nom + ".txt", "ClickElementByid=bouton", ligne).rc);

            Assert.Equal("ERROR", Assert.Single(Lignes("select Status from tableStatistique"))[0]);
            string[] derniere = Lignes("select StepName, Status, msgError from tableStatistiqueStep").Last();
            Assert.Equal(ligne, derniere[0]);
            Assert.Equal("ERROR", derniere[1]);
            // The step's error message begins with 'RC', its code and a space.
            Assert.StartsWith("RC " + code + " ", derniere[2]);
        }

        /// <summary>
        /// Cases: no arguments, '-s' on a missing file, an unknown browser, a scenario with no
        /// ConfigNavigateur, and a ConfigMail with no port; each must stop with its code before any
        /// database is created.
        /// </summary>
        [Theory]
        [InlineData("", null, 9)]
        [InlineData("-s absent.txt", null, 10)]
        [InlineData("scen.txt", "ConfigNavigateur=Opera\nNavigateToUrl=file:///page.html", 3)]
        [InlineData("scen.txt", "NavigateToUrl=file:///page.html", 18)]
        [InlineData("scen.txt", "ConfigMail=a@test.example=A=S=M=b@test.example=localhost\nConfigNavigateur=Chrome\nNavigateToUrl=file:///page.html", 22)]
        public void ErreurAvantLaBase_FinitAvecSonCodeSansCreerDeBase(string arguments, string contenu, int code)
        {
            // A null content means the case needs no scenario file.
            if (contenu != null) File.WriteAllText(Path.Combine(dossier, Nom + ".txt"), contenu);

            // The placeholder name is replaced before splitting on spaces, and an empty string
            // yields no arguments at all.
            Assert.Equal(code, Lancer(arguments.Replace("scen.txt", Nom + ".txt").Split(' ', StringSplitOptions.RemoveEmptyEntries)).rc);
            Assert.Empty(Directory.GetFiles(dossier, "*.sqllite"));
        }
    }
}
