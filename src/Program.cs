/*
 * Runs a browser test scenario written as a text file of "Function=arg" lines and records how the
 * run went. Main calls these steps in a fixed order: argument handling (which may instead print
 * help, print an encrypted string or export statistics, then exit), a pre-scan that starts the
 * browser and reads configuration, database setup, the step-by-step run, and a normal end. Each
 * handled step and each run outcome becomes a row in a SQLite file named after the scenario. Each
 * message goes to the console, a log in the current directory and a per-run log in the temp
 * folder. Failures go through ErrorMessage, which records the failed step, may mail the temp log,
 * closes the browser and ends the process with a step-specific exit code.
 */
using System;
using System.Linq;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using System.Net.Mail;
using System.Net;
using System.IO;
using System.Data;
using System.Data.SQLite;


namespace PriroNix
{
    /// <summary>
    /// All run state lives in instance fields, so one instance serves a whole run and its methods
    /// depend on being called in the order Main uses.
    /// </summary>
    class Program
    {
      //TimeSpan est un type de valeur qui vaut le nombre de tick passer depuis le 01/01/0001 à 00H00:00
        TimeSpan waitImplicit = TimeSpan.FromSeconds(60); //Wait maximale pour un element 60s
        /// <summary>
        /// Set only by ChoixNavigateur while PreScan reads a ConfigNavigateur line; navigation,
        /// element and screenshot steps all use it, so none of them can work before that line has
        /// been scanned.
        /// </summary>
        private IWebDriver driver;
        /// <summary>
        /// Sum of the durations of steps that finished without error, not wall-clock time; the
        /// pre-scan, database setup and time outside steps are not counted.
        /// </summary>
        private TimeSpan totalExcution;
        /// <summary>
        /// Global log in the current directory, opened in append mode on every write and never
        /// cleared, so it keeps the history of all runs.
        /// </summary>
        private String fichierLog;
        /// <summary>
        /// Same file name under the temp folder; PreScan deletes it, so it holds only this run's
        /// messages, which SendHtmlMail copies into the mail body.
        /// </summary>
        private String logCourant; // prendre le dossier temp de l'utilisateur 
        private String pathPrintScreen;
        /// <summary>
        /// Browser name cut from the ConfigNavigateur line and passed to ChoixNavigateur.
        /// </summary>
        private String Naviguateur;
        /// <summary>
        /// Becomes true only after ConfigMail has parsed a line with the right field count; both
        /// the normal end and ErrorMessage check it before mailing.
        /// </summary>
        private bool sendMail = false;

        // Variable pour la configuration de l'envoi de mail.
        private String ConfigMailfrom;
        private String ConfigMailfromDisplayName;
        private String ConfigMailsubjecte;
        private String ConfigMailmessage;
        /// <summary>
        /// Recipient list, from the sixth field of the ConfigMail line split on ';'.
        /// </summary>
        private String[] ConfigMailAdresseMail;
        private String ConfigMailsSmtpServer;
        /// <summary>
        /// Parsed with int.Parse, so a non-numeric port field throws during PreScan.
        /// </summary>
        private int ConfigMailPort;
        /// <summary>
        /// Printed at the end of the help text.
        /// </summary>
        private String version = "Version 1.0.0";

        // Variable pour la connection a la base SQLLITE 
        private SQLiteConnection maConnexion;
        /// <summary>
        /// maConnexion and commande are shared by every database method; each method builds a fresh
        /// connection, runs its command and closes the connection before returning.
        /// </summary>
        private SQLiteCommand commande;

        //Variable pour la connextion a la table tableStatistique
        private String dbDateStart;
        /// <summary>
        /// dbDateStart, set in StartProgramme, links a run's summary row to its step rows; while it
        /// is still null it tells ErrorMessage that the database isn't ready. dbDateEnd is stamped
        /// when the summary row is written.
        /// </summary>
        private String dbDateEnd;
        /// <summary>
        /// PreScan first sets this to the scenario path as given, and StartProgramme then replaces
        /// it with the bare file name; the database file name is built from it, so it must hold the
        /// bare name before any insert.
        /// </summary>
        private String dbFichierConfig;
        /// <summary>
        /// Planned step count, kept as text: the number of scenario lines minus the Config lines,
        /// computed in PreScan.
        /// </summary>
        private String dbNombreStep;
        /// <summary>
        /// Counts executed action steps; Config lines, blank lines and unknown functions do not add
        /// to it.
        /// </summary>
        private int dbNombreStepExecute = 0;
        /// <summary>
        /// COMPLETE or ERROR, written in the summary row.
        /// </summary>
        private String dbStatus;
        private String dbTpsExecTotal;

        //Variable pour la connextion a la table tableStatistiqueStep
        private String dbDateStartStep;
        private String dbDateEndStep;
        /// <summary>
        /// SUCCESS after each handled line and ERROR once ErrorMessage runs; SendHtmlMail reads it
        /// to tell whether it was called from the error path.
        /// </summary>
        private String dbStatusStep;
        private String dbTpsExecStep;
        private String dbStep;
        /// <summary>
        /// Set only in ErrorMessage, so success rows pass null here, which InsertDbGeneric stores
        /// as an empty string.
        /// </summary>
        private String dbMessageErrorStep;

        /// <summary>
        /// Start time of the current step, reset for each non-blank line; it gives the step
        /// duration and, in ErrorMessage, the failed step's time.
        /// </summary>
        private DateTime startPgm;


        /// <summary>
        /// Each call relies on state left by the previous one: log paths from GestionArguments, the
        /// driver, mail settings and step count from PreScan, then the database and dbDateStart
        /// from StartProgramme. If no method ends the process first, returning from Main gives exit
        /// code 0.
        /// </summary>
        static void Main(string[] args)
        {

            // Banniere 
            Console.WriteLine(" ___________________________________");
            Console.WriteLine(" ____   ____  ____  ______     __\t");
            Console.WriteLine("|  _ \\ / __ \\|  _ \\|  _ \\ \\   / /\t");
            Console.WriteLine("| |_) | |  | | |_) | |_) \\ \\_/ / \t");
            Console.WriteLine("|  _ <| |  | |  _ <|  _ < \\   /  \t");
            Console.WriteLine("| |_) | |__| | |_) | |_) | | |   \t");
            Console.WriteLine("|____/ \\____/|____/|____/  |_|  \t");
            Console.WriteLine(" ___________________________________");
            Console.WriteLine("Disponible sur https://outil-test.example/");

            // A single instance carries the run's state through all five calls below.
            Program test = new Program();

            // Recuperation des arguments sur la ligne de commande 
            test.GestionArguments(args);
            // Pre Scan du fichier pour reperer les erreurs possible avant l'execution 
            test.PreScan(args[0]);
            // Configuration de la base SQLLite pour la prise des stats 
            test.StartProgramme(args[0]);
            // Lancement du scenario de test
            test.LectureFichierConfig(args[0]);
            // Si pas d'erreur on quitte le programme proprement  , 0 est égual a pas d'erreur RC 0
            test.EndNormalProgramme(args[0]);
        }



        /// <summary>
        /// Handles the first argument in order: help, encrypt and statistics export each end the
        /// process. Otherwise the argument must name an existing scenario file, or the process ends
        /// with code 8. On success it derives the log and screenshot paths from the scenario's name
        /// without its extension.
        /// </summary>
        public void GestionArguments(string[] argument)
        {

            bool isArgumentOk = false;

            // With no arguments, the error path runs before any log path exists; ErrorMessage
            // still ends the process with code 9, so argument[0] is never read.
            if (argument.Length == 0)
            {
                ErrorMessage("ERROR : pas d'argument ! ", 9);
            }

            // Affichage de l'aide
            if (argument[0] == "-help" || argument[0] == "-h")
            {
                // Records whether any known form matched; the help and encrypt branches exit
                // before it is checked.
                isArgumentOk = true;

                Console.WriteLine("-------------------");
                Console.WriteLine("Arguments Possibles");
                Console.WriteLine("-------------------");
                Console.WriteLine("\n");

                Console.WriteLine(" -h pour afficher l'aide ");
                Console.WriteLine(" -s avec en 2ème parametre le fichier de configuraiton du scénraio pour extraire les statistiques d'execution  ");
                Console.WriteLine(" -e avec en 2ème parametre la chaine de caractére à crypter  ");
                Console.WriteLine(" ConfigWaitImplicit avec 1 paramétre");

                Console.WriteLine("-------------------");
                Console.WriteLine("Configuration disponibles");
                Console.WriteLine("-------------------");
                Console.WriteLine("\n");

                Console.WriteLine(" ConfigWaitImplicit avec 1 paramétre");
                Console.WriteLine(" ConfigMail");
                Console.WriteLine(" ConfigMail=from=fromDisplayName=subject=message=AdresseMail=sSmtpServer=port");
                Console.WriteLine(" Exemple: ");
                Console.WriteLine("\n   ConfigMail=testeur@mail.example=Jean Testeur=subject=Bonjour <br> ci -joint le rapport du test <br> Cordialement=rapport01@mail.example;rapport02@mail.example=relais.mail.example=25");
                Console.WriteLine("\n");

                Console.WriteLine("-------------------");
                Console.WriteLine("Fonction disponibles");
                Console.WriteLine("-------------------");
                Console.WriteLine("\n");

                Console.WriteLine("ConfigNavigateur avec 1 paramétre");

                Console.WriteLine(" Checkurl avec 1 paramétre");
                Console.WriteLine(" NavigateToUrl avec 1 paramétre");


                Console.WriteLine(" ClickElementByCssSelector avec 1 paramétre");
                Console.WriteLine(" ClickElementByid avec 1 paramétre");
                Console.WriteLine(" ClickElementByClass avec 1 paramétre");
                Console.WriteLine(" ClickElementByName avec 1 paramétre");


                Console.WriteLine(" SendKeyElementByCssSelector avec 2 parametres");
                Console.WriteLine(" SendKeyElementById avec 2 parametres");
                Console.WriteLine(" SendKeyElementByClass avec 2 parametres");
                Console.WriteLine(" SendKeyElementByName avec 2 parametres");

                Console.WriteLine(" SendKeyElementCryptedByCssSelector avec 2 parametres");
                Console.WriteLine(" SendKeyElementCryptedById avec 2 parametres");
                Console.WriteLine(" SendKeyElementCryptedByClass avec 2 parametres");
                Console.WriteLine(" SendKeyElementCryptedByName avec 2 parametres");



                Console.WriteLine(" GetTextCompareElementByCssSelector avec 2 parametres");
                Console.WriteLine(" GetTextCompareElementById avec 2 parametres");
                Console.WriteLine(" GetTextCompareElementByClass avec 2 parametres");
                Console.WriteLine(" GetTextCompareElementByName avec 2 parametres");


                Console.WriteLine(" GetElementExistByClass avec 1 paramétre");
                Console.WriteLine(" GetElementExistById avec 1 paramétre");
                Console.WriteLine(" GetElementExistByName avec 1 paramétre");
                Console.WriteLine(" GetElementExistByCssSelector avec 1 paramétre");

                Console.WriteLine(" Wait avec 1 paramétre");
                Console.WriteLine(" PrintScreen avec 1 paramétre");


                Console.WriteLine("-------------------");
                Console.WriteLine("By Galrovio's : Paul Durand , Marc Petit ,  Luc Moreau");
                Console.WriteLine("\n" + version);
                Console.WriteLine("-------------------");
                Environment.Exit(0);

            }

            // Encrypt un String pour saisi mot de passe 
            if (argument[0] == "-encrypt" || argument[0] == "-e")
            {
                isArgumentOk = true;

                // The printed text is what goes after the selector in a SendKeyElementCrypted
                // line, whose step turns it back with the same Encrypt class.
                Encrypt encrypt = new Encrypt();
                Console.WriteLine("INFO : Ci-dessous le cryptage du string " + argument[1]);
                Console.WriteLine("---------------- \n");
                Console.WriteLine(encrypt.EncryptString(argument[1]));
                Environment.Exit(0);
            }


            if (argument[0] == "-stat" || argument[0] == "-s")
            {
                isArgumentOk = true;

                // The statistics export needs both the scenario file and its ".sqllite" database
                // in the current directory. ExportFromSqlliteToCsv ends the process, so a -s run never reaches
                // the scenario checks below.
                if (argument.Length < 2 || !File.Exists(argument[1]))
                {
                    ErrorMessage("ERROR : fichier" + argument[argument.Length - 1] + " n existe pas ", 10);
                }

                if (!File.Exists(Path.GetFileName(argument[1]) + ".sqllite"))
                {
                    ErrorMessage("ERROR : fichier" + argument[1] + " n existe pas ", 10);
                }

                ExportFromSqlliteToCsv(argument);


            }

            // fonction test  ici pour éviter le vraie ruse si l'utilisateur met -h
            if (File.Exists(argument[0]))
            {
                isArgumentOk = true;
            }

            if (isArgumentOk == false)
            {
                Console.WriteLine("ERROR : Argument inconnue! --> " + argument[0]);
                Console.WriteLine("ERROR : RC 8! ");
                Environment.Exit(8);

            }

            // Creation des files de gestion de log
            fichierLog = Path.Combine(Environment.CurrentDirectory, Path.GetFileNameWithoutExtension(argument[0]) + "_PriroNix" + ".log");
            logCourant = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(argument[0]) + "_PriroNix" + ".log");
            // This is a prefix, not a folder. PrintScreen adds "_" and the step's file name, so
            // "home.png" becomes "<scenario>_home.png" in the current directory.
            pathPrintScreen = Path.Combine(Environment.CurrentDirectory, Path.GetFileNameWithoutExtension(argument[0]));
        }


        /// <summary>
        /// Reads the whole scenario once before any step runs. It checks that NavigateToUrl and
        /// ConfigNavigateur appear, starts the browser, applies ConfigWaitImplicit and ConfigMail,
        /// and counts steps. Because it runs before StartProgramme, a failure here ends the process
        /// without writing to the database.
        /// </summary>
        public void PreScan(string fichierUrlIni)
        {
            // on delete le log courant s'il existe , il est généré a chaque scénario de test .
            if (File.Exists(logCourant))
            {
                File.Delete(logCourant);
            }

            //Valeur par defaut dans le test 
            Boolean isNavigateToUrl = false;
            Boolean isConfigNavigateur = false;
            Boolean isConfig = false;
            int nombreStep = 0;
            int nombreStepConfig = 0;

            StreamReader sr = new StreamReader(fichierUrlIni);                     //Création goulot d'étranglement fichier 
            String line;

            while ((line = sr.ReadLine()) != null)                                  //ON Lit le fichier  tant qu'il y'aune ligne 
            {
                // Recherche de la fonction NavigateToUrl obligatoire en début de fichier
                if (line.Contains("NavigateToUrl"))
                {
                    isNavigateToUrl = true;
                }

                // Recherche de la fonction ConfigNavigateur  obligatoire en début de fichier
                if (line.Contains("ConfigNavigateur"))
                {
                    // The browser is started here, during the scan, as soon as the line is met; if
                    // there are several such lines, each replaces driver and the last one read is
                    // used.
                    isConfigNavigateur = true;
                    string[] lineSplit = line.Split('=');
                    // Only the text between the first and second '=' is used, and it must match a
                    // ChoixNavigateur case exactly, capitals included.
                    Naviguateur = lineSplit[1];
                    ChoixNavigateur(Naviguateur);
                }

                // Option Config Wait ne pas prendre en compte dans la comptage des step
                if (line.StartsWith("ConfigWaitImplicit"))
                {
                    string[] lineSplit = line.Split('=');
                    // Value in seconds, applied later by NavigateToUrl. Because the whole file is
                    // read first, the last ConfigWaitImplicit line applies wherever it sits;
                    // ConfigWaitImplicit=30 gives a 30 s implicit wait.
                    waitImplicit = TimeSpan.FromSeconds(int.Parse(lineSplit[1]));

                }
                if (line.StartsWith("ConfigMail"))
                {
                    // Mail settings are read during the scan so that sendMail is already set if
                    // any later step fails.
                    ConfigMail(line);
                }

                // Option Config , on check la présence de la fonction 
                if (line.StartsWith("Config"))
                {
                    // ConfigWaitImplicit, ConfigMail and ConfigNavigateur also start with Config,
                    // so they are logged here and subtracted from the step count too.
                    isConfig = true;
                    log("   Configuration " + line);
                    nombreStepConfig++;
                }
                // Every line counts here, blank ones included, while LectureFichierConfig skips
                // blank lines. Example: 10 lines with 2 Config lines and 1 blank line give
                // NombreStep 8, while at most 7 steps can run.
                nombreStep++;

            }

            sr.Close();

            //Check final before prescan 
            if (!isNavigateToUrl) { ErrorMessage("ERROR : la fonction NavigateToUrl est obligatoire en début de fichier", 18); }
            if (!isConfigNavigateur) { ErrorMessage("ERROR : la fonction ConfigNavigateur est obligatoire en début de fichier", 18); }
            if (!isConfig) { Console.WriteLine("INFO : Pas de configuration optionnelle présente "); }

            log("INFO : Pre Scan termine avec succès \n");

            dbFichierConfig = fichierUrlIni;
            dbNombreStep = (nombreStep - nombreStepConfig).ToString();
        }

        /// <summary>
        /// Makes sure the statistics database exists in the current directory, then stamps the
        /// run's start time. From then on, ErrorMessage can record failures in the database.
        /// </summary>
        public void StartProgramme(string fichierUrlIni)
        {
            //Add du nom du fichier path remove 
            dbFichierConfig = Path.GetFileName(fichierUrlIni);



            // The database is looked up by bare file name in the current directory, so running
            // from another folder uses another database; the tables are created only when the file
            // is missing.
            if (File.Exists(dbFichierConfig + ".sqllite"))
            {
                log("INFO : DB Trouvé " + fichierUrlIni + ".sqllite");
                log("INFO : Fichier log dans : " + fichierLog);
            }
            else CreationDb(fichierUrlIni);



            // Gestion date debut Programme 
            dbDateStart = DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToString("HH:mm:ss");

            log("-------------------------------");
            log("INFO : Lancement Programme " + dbDateStart);
            log("-------------------------------");

        }

        /// <summary>
        /// Executes the scenario line by line. Each non-blank line is matched by prefix against the
        /// known functions, its arguments are cut from the line, and the matching method runs. When
        /// one matched, the step's time is added to the total and a SUCCESS row is inserted. A
        /// failing step never returns here, because the step methods end the process through
        /// ErrorMessage.
        /// </summary>
        public void LectureFichierConfig(string fichierUrlIni)
        {

            if (!File.Exists(fichierUrlIni))
            {
                ErrorMessage("ERROR : fichier" + fichierUrlIni + " n existe pas ", 10);
            }

            StreamReader sr = new StreamReader(fichierUrlIni);    	   //Création goulot d'étranglement fichier 
            String line;
            while ((line = sr.ReadLine()) != null)                	   //ON Lit le fichier  tant qu'il y'aune ligne 
            {
                Boolean isTraitementOk = false;
                if (line != "")
                {
                    //Utilisation pour le Start Date Startup step 
                    startPgm = DateTime.Now;
                    dbDateStartStep = DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToString("HH:mm:ss");
                    dbStep = line;

                    // Remove all lines start with Config from log 
                    if (!line.StartsWith("Config"))
                    {
                        log("INFO : traitement de " + line);
                    }

                    if (line.StartsWith("Config"))
                    {
                        // Config lines were already applied in PreScan; marking them handled gives
                        // them a SUCCESS row with near-zero time but no step count.
                        isTraitementOk = true;
                    }

                    if (line.StartsWith("Checkurl"))
                    {
                        // Splitting with a limit of 2 keeps any '=' in the URL, such as a query
                        // string, inside the argument.
                        string[] lineSplit = line.Split('=', 2);
                        CheckUrl(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("NavigateToUrl"))
                    {
                        string[] lineSplit = line.Split('=', 2);
                        NavigateToUrl(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("ClickElementByCssSelector"))
                    {
                        string[] lineSplit = line.Split('=');
                        int lengtFunction = line.Length - lineSplit[0].Length;
                        // Takes everything after the first '='. Example:
                        // ClickElementByCssSelector=input[name=q] has a 25-character name and a
                        // 39-character line, so lengtFunction is 14 and Substring(26, 13) gives
                        // input[name=q] with its '=' intact.
                        string selectCss = line.Substring(lineSplit[0].Length + 1, lengtFunction - 1);
                        ClickElementByCssSelector(selectCss);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("ClickElementByid"))
                    {
                        // Splitting on every '=' keeps only the text up to the second '=', so id,
                        // class and name values can't contain '='.
                        string[] lineSplit = line.Split('=');
                        ClickElementByid(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("ClickElementByClass"))
                    {
                        string[] lineSplit = line.Split('=');
                        ClickElementByClass(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("ClickElementByName"))
                    {
                        string[] lineSplit = line.Split('=');
                        ClickElementByName(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("SendKeyElementByCssSelector"))
                    {
                        string[] lineSplit = line.Split('=');
                        int lengthGalrovio = lineSplit[lineSplit.Length - 1].Length;
                        int lengtFunction = line.Length - lineSplit[0].Length - lengthGalrovio;
                        // Selector is the text between the first and the last '='; the keys are
                        // after the last one and can't contain '='. Example:
                        // SendKeyElementByCssSelector=input[name=q]=hello is 47 characters, so
                        // lengtFunction is 47-27-5=15 and Substring(28, 13) gives input[name=q].
                        string selectCss = line.Substring(lineSplit[0].Length + 1, lengtFunction - 2);
                        SendKeyElementByCssSelector(selectCss, lineSplit[(lineSplit.Length - 1)]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("SendKeyElementById"))
                    {
                        string[] lineSplit = line.Split('=');
                        // The id and the text are the second and third fields, so neither can
                        // contain '='; a line with fewer than two '=' makes the index throw.
                        SendKeyElementById(lineSplit[1], lineSplit[2]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("SendKeyElementByClass"))
                    {
                        string[] lineSplit = line.Split('=');
                        SendKeyElementByClass(lineSplit[1], lineSplit[2]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("SendKeyElementByName"))
                    {
                        string[] lineSplit = line.Split('=');
                        SendKeyElementByName(lineSplit[1], lineSplit[2]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }
                    // Descryptage du password avant saisi 
                    if (line.StartsWith("SendKeyElementCryptedByCssSelector"))
                    {
                        string[] lineSplit = line.Split('=');
                        int lengthGalrovio = line.Length - lineSplit[0].Length - 1 - lineSplit[1].Length - 1;
                        int positionStart = lineSplit[0].Length + 1 + lineSplit[1].Length + 1;
                        // Selector is the text up to the second '=' and can't contain '='; the
                        // encrypted value is everything after it, with any '=' kept. Example:
                        // SendKeyElementCryptedById=pwd=ab=c is 34 characters, so positionStart is
                        // 30 and the length is 34-25-1-3-1=4, giving ab=c.
                        string password = line.Substring(positionStart, lengthGalrovio);
                        SendKeyElementCryptedByCssSelector(lineSplit[1], password);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("SendKeyElementCryptedById"))
                    {
                        string[] lineSplit = line.Split('=');
                        int lengthGalrovio = line.Length - lineSplit[0].Length - 1 - lineSplit[1].Length - 1;
                        int positionStart = lineSplit[0].Length + 1 + lineSplit[1].Length + 1;
                        string password = line.Substring(positionStart, lengthGalrovio);
                        SendKeyElementCryptedById(lineSplit[1], password);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("SendKeyElementCryptedByClass"))
                    {
                        string[] lineSplit = line.Split('=');
                        int lengthGalrovio = line.Length - lineSplit[0].Length - 1 - lineSplit[1].Length - 1;
                        int positionStart = lineSplit[0].Length + 1 + lineSplit[1].Length + 1;
                        string password = line.Substring(positionStart, lengthGalrovio);
                        SendKeyElementCryptedByClass(lineSplit[1], password);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("SendKeyElementCryptedByName"))
                    {
                        string[] lineSplit = line.Split('=');
                        int lengthGalrovio = line.Length - lineSplit[0].Length - 1 - lineSplit[1].Length - 1;
                        int positionStart = lineSplit[0].Length + 1 + lineSplit[1].Length + 1;
                        string password = line.Substring(positionStart, lengthGalrovio);
                        SendKeyElementCryptedByName(lineSplit[1], password);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetTextCompareElementByCssSelector"))
                    {
                        string[] lineSplit = line.Split('=');

                        int lengthGalrovio = lineSplit[ lineSplit.Length - 1].Length;
                        int lengtFunction = line.Length - lineSplit[0].Length - lengthGalrovio;
                        // Same cut as SendKeyElementByCssSelector: the selector lies between the
                        // first and the last '=', and the expected text after the last '=' can't
                        // itself contain '='.
                        string selectCss = line.Substring(lineSplit[0].Length + 1, lengtFunction - 2);

                        GetTextCompareElementByCssSelector(selectCss, lineSplit[(lineSplit.Length - 1)]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetTextCompareElementById"))
                    {
                        string[] lineSplit = line.Split('=');
                        GetTextCompareElementById(lineSplit[1], lineSplit[2]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetTextCompareElementByClass"))
                    {
                        string[] lineSplit = line.Split('=');
                        GetTextCompareElementByClass(lineSplit[1], lineSplit[2]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }



                    if (line.StartsWith("GetTextCompareElementByName"))
                    {
                        string[] lineSplit = line.Split('=');
                        GetTextCompareElementByName(lineSplit[1], lineSplit[2]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetElementExistByCssSelector"))
                    {
                        string[] lineSplit = line.Split('=');

                        int lengtFunction = line.Length - lineSplit[0].Length;
                        // Same cut as ClickElementByCssSelector: everything after the first '=' is
                        // the selector.
                        string selectCss = line.Substring(lineSplit[0].Length + 1, lengtFunction - 1);

                        GetElementExistByCssSelector(selectCss);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetElementExistById"))
                    {
                        string[] lineSplit = line.Split('=');
                        GetElementExistById(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetElementExistByName"))
                    {
                        string[] lineSplit = line.Split('=');
                        GetElementExistByName(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("GetElementExistByClass"))
                    {
                        string[] lineSplit = line.Split('=');
                        GetElementExistByClass(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    if (line.StartsWith("Wait"))
                    {
                        string[] lineSplit = line.Split('=');
                        // Value in seconds, as in Wait=5 for a five-second pause; any line whose
                        // text starts with Wait takes this branch.
                        Wait(int.Parse(lineSplit[1]));
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }

                    if (line.StartsWith("PrintScreen"))
                    {
                        string[] lineSplit = line.Split('=');
                        // Only the text before a second '=' becomes the file-name suffix.
                        PrintScreen(lineSplit[1]);
                        isTraitementOk = true;
                        dbNombreStepExecute++;
                    }


                    // Unknown functions get only a warning: no row is written and no step is
                    // counted, and the run goes on.
                    if (isTraitementOk)
                    {

                        //Gestion Pour la table tableStatistiqueStep
                        dbDateEndStep = DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToString("HH:mm:ss");
                        dbStatusStep = "SUCCESS";
                        TimeSpan timeStep = DateTime.Now - startPgm;
                        totalExcution = totalExcution + timeStep;
                        // The step's time goes both into the running total and into the step row
                        // as TimeSpan text.
                        dbTpsExecStep = timeStep.ToString();

                        log("INFO : traité en " + timeStep);

                        // Execute le insert dans la base SQLLITE table tableStatistiqueStep
                        InsertDbTableStatistiqueStep(dbDateStart, dbDateStartStep, dbDateEndStep, dbFichierConfig, dbStep, dbStatusStep, dbMessageErrorStep, dbTpsExecStep);
                    }
                    else log("WARNNING : Fonction inconnu en " + line);
                }
            }
            sr.Close();                                              	//Fermeture du StreamReader et libération des ressources allouées

        }

        /// <summary>
        /// Runs only when every step has returned. It logs the total, closes the browser, writes
        /// the summary row as COMPLETE, then mails the temp log if mail is configured. A mail
        /// failure here ends the process with code 21, since dbStatusStep is not ERROR on this
        /// path.
        /// </summary>
        public void EndNormalProgramme(string fichierUrlIni)
        {
            log("-------------------------------");
            log("INFO : le Scenario du fichier " + fichierUrlIni + " s est correctement déroulé");
            log("INFO : Executé en " + totalExcution);
            log("-------------------------------");
            driver.Quit();

            dbStatus = "COMPLETE";
            // If this insert fails, the process ends with 29 before any mail is sent.
            InsertDbTableStatistique();

            //en dernier si calcul -s Création du fichier csv a partir de la base sqllite 
            if (sendMail == true)
            {
                SendHtmlMail(ConfigMailfrom, ConfigMailfromDisplayName, ConfigMailsubjecte, ConfigMailmessage, ConfigMailAdresseMail, ConfigMailsSmtpServer, ConfigMailPort);
            }
        }

        /// <summary>
        /// Checks the URL with its own HTTP request, not through the browser, so the browser's
        /// cookies and session play no part. The request gives up after 15000 ms. Any exception
        /// from GetResponse, such as a timeout or, for HTTP, an error status, ends the process
        /// through ErrorMessage with code 10.
        /// </summary>
        public void CheckUrl(String url)
        {
            //initialisation de  bool a True
            bool valid = true;

            // Create a Uri object .
            Uri Uri = new Uri(url);

            // Create a request for the URL.         
            WebRequest request = WebRequest.Create(Uri);
            request.Timeout = 15000;

            try
            {
                // Get the response.
                WebResponse response = request.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                ErrorMessage("ERROR " + ex, 10);
                valid = false;
            }

            if (valid == false)
            {
                ErrorMessage("ERROR :" + url + " url non disponible ! url :", 13);
            }
            // Reached only when the response came back, since ErrorMessage ends the process.
            Console.WriteLine("INFO url " + url + " ok");

        }

        /// <summary>
        /// Sets the implicit wait before loading, so each later FindElement waits up to
        /// waitImplicit for its element; lookups before the first NavigateToUrl use the driver's
        /// own default. Any failure ends the process with code 18.
        /// </summary>
        public void NavigateToUrl(String url)
        {
            driver.Manage().Timeouts().ImplicitWait = waitImplicit;   //attendre 60s que la page  html charge
            try
            {
                driver.Manage().Cookies.DeleteAllCookies();
                driver.Navigate().GoToUrl(url);
                driver.Navigate().Refresh(); //actualiser la page 
            }

            catch
            {
                ErrorMessage("ERROR : Probleme Lancement url navigateur  " + url, 18);
            }
        }

        /// <summary>
        /// The four Click methods differ only in the locator. FindElement honours the implicit
        /// wait, and a missing element or a click the driver refuses ends the process with code 23.
        /// </summary>
        public void ClickElementByCssSelector(String element)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.CssSelector(element));
                element1.Click();
            }
            catch
            {
                ErrorMessage("ERROR : probleme avec element " + element, 23);
            }

        }

        public void ClickElementByid(String element)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.Id(element));
                element1.Click();
            }
            catch
            {
                ErrorMessage("ERROR : probleme avec element " + element, 23);
            }

        }


        public void ClickElementByClass(String element)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.ClassName(element));
                element1.Click();
            }
            catch
            {
                ErrorMessage("ERROR : probleme avec element " + element, 23);
            }

        }

        public void ClickElementByName(String element)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.Name(element));
                element1.Click();
            }
            catch
            {
                ErrorMessage("ERROR : probleme avec element " + element, 23);
            }

        }

        /// <summary>
        /// SendKeys adds to whatever the field already holds, since nothing clears it first; the
        /// four methods differ only in the locator, and a failure ends with code 24.
        /// </summary>
        public void SendKeyElementByCssSelector(String element, string mstToSend)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.CssSelector(element));
                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        public void SendKeyElementById(String element, string mstToSend)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.Id(element));
                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        public void SendKeyElementByClass(String element, string mstToSend)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.ClassName(element));
                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        public void SendKeyElementByName(String element, string mstToSend)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.Name(element));
                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }


        /// <summary>
        /// Decrypting inside the try means a value that Encrypt can't turn back ends with the same
        /// code 24 as a missing element; the plain text is never logged.
        /// </summary>
        public void SendKeyElementCryptedByCssSelector(String element, string mstToSendCrypted)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.CssSelector(element));

                Encrypt dcrypt = new Encrypt();
                string mstToSend = dcrypt.DecryptString(mstToSendCrypted);

                element1.SendKeys(mstToSend);


            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        public void SendKeyElementCryptedById(String element, string mstToSendCrypted)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.Id(element));

                Encrypt dcrypt = new Encrypt();
                string mstToSend = dcrypt.DecryptString(mstToSendCrypted);

                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        public void SendKeyElementCryptedByClass(String element, string mstToSendCrypted)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.ClassName(element));

                Encrypt dcrypt = new Encrypt();
                string mstToSend = dcrypt.DecryptString(mstToSendCrypted);

                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        public void SendKeyElementCryptedByName(String element, string mstToSendCrypted)
        {

            try
            {
                IWebElement element1 = driver.FindElement(By.Name(element));

                Encrypt dcrypt = new Encrypt();
                string mstToSend = dcrypt.DecryptString(mstToSendCrypted);

                element1.SendKeys(mstToSend);
            }
            catch
            {
                ErrorMessage("ERROR : SendKeyElement probleme avec element " + element, 24);
            }
        }

        /// <summary>
        /// Compares the element's visible Text with the expected value exactly, case and spaces
        /// included. A mismatch ends with code 20 from inside the try; code 25 is reached only when
        /// finding or reading the element throws, because ErrorMessage ends the process without
        /// throwing.
        /// </summary>
        public void GetTextCompareElementByCssSelector(String element, String textToCompare)
        {
            try
            {
                IWebElement element1 = driver.FindElement(By.CssSelector(element));
                if (element1.Text != textToCompare)
                {
                    ErrorMessage("ERROR : Texte " + textToCompare + "non present sur l elelement " + element, 20);
                }
            }
            catch
            {
                ErrorMessage("ERROR : GetTextCompare probleme avec element " + element, 25);
            }
        }

        public void GetTextCompareElementById(String element, String textToCompare)
        {
            try
            {
                IWebElement element1 = driver.FindElement(By.Id(element));
                if (element1.Text != textToCompare)
                {
                    ErrorMessage("ERROR : Texte " + textToCompare + "non present sur l elelement " + element, 20);
                }
            }
            catch
            {
                ErrorMessage("ERROR : GetTextCompare probleme avec element " + element, 25);
            }
        }

        public void GetTextCompareElementByClass(String element, String textToCompare)
        {
            try
            {
                IWebElement element1 = driver.FindElement(By.ClassName(element));
                if (element1.Text != textToCompare)
                {
                    ErrorMessage("ERROR : Texte " + textToCompare + "non present sur l elelement " + element, 20);
                }
            }
            catch
            {
                ErrorMessage("ERROR : GetTextCompare probleme avec element " + element, 25);
            }
        }

        public void GetTextCompareElementByName(String element, String textToCompare)
        {
            try
            {
                IWebElement element1 = driver.FindElement(By.Name(element));
                if (element1.Text != textToCompare)
                {
                    ErrorMessage("ERROR : Texte " + textToCompare + "non present sur l elelement " + element, 20);
                }
            }
            catch
            {
                ErrorMessage("ERROR : GetTextCompare probleme avec element " + element, 25);
            }
        }


        /// <summary>
        /// Checks only that the element is found within the implicit wait, not that it is visible;
        /// if it isn't found, the process ends with code 25.
        /// </summary>
        public void GetElementExistByCssSelector(String element)
        {
            try
            {
                driver.FindElement(By.CssSelector(element));
            }
            catch
            {
                ErrorMessage("ERROR : GetElementExistByCssSelector probleme avec element " + element, 25);
            }
        }

        public void GetElementExistById(String element)
        {
            try
            {
                driver.FindElement(By.Id(element));
            }
            catch
            {
                ErrorMessage("ERROR : GetElementExistById probleme avec element " + element, 25);
            }
        }

        public void GetElementExistByClass(String element)
        {
            try
            {
                driver.FindElement(By.ClassName(element));
            }
            catch
            {
                ErrorMessage("ERROR : GetElementExistByClass probleme avec element " + element, 25);
            }
        }

        public void GetElementExistByName(String element)
        {
            try
            {
                driver.FindElement(By.Name(element));
            }
            catch
            {
                ErrorMessage("ERROR : GetElementExistByName probleme avec element " + element, 25);
            }
        }

        /// <summary>
        /// Blocks the thread; seconds times 1000 gives milliseconds, so Wait=5 sleeps 5000 ms. The
        /// pause counts in the step's time and so in totalExcution.
        /// </summary>
        public void Wait(int timeToWait)
        {
            System.Threading.Thread.Sleep(timeToWait * 1000);
        }


        /// <summary>
        /// Dumps every summary row of the scenario's database to a new CSV named with the current
        /// date and time, then ends the process with code 0. Step rows are not exported.
        /// </summary>
        public void ExportFromSqlliteToCsv(string[] argument)
        {


            String requete = "select * from tableStatistique";


            // Opens the database by bare file name in the current directory, the same rule
            // GestionArguments used to check that it exists.
            maConnexion = new SQLiteConnection("Data Source=" + Path.GetFileName(argument[1]) + ".sqllite; Version=3;");
            maConnexion.Open();

            commande = new SQLiteCommand(requete, maConnexion);

            SQLiteDataAdapter adapter = new SQLiteDataAdapter(commande);
            DataTable ds = new DataTable();
            adapter.Fill(ds);

            maConnexion.Close();
            string output = "";

            //Create nom fichier avec date et heure du fichier pour que le windows script bat puisse faire l'export
            string dateString = DateTime.Now.ToString("ddMMyyyy") + "_" + DateTime.Now.ToString("HHmmss");
            // Append mode on a time-stamped name, so two exports in the same second write into one
            // file, each with its own header.
            System.IO.StreamWriter fichierCsv = new System.IO.StreamWriter(dateString + "_ExportDataCsv_" + Path.GetFileName(argument[1]) + ".csv", true);


            //Mise en place du header 
            fichierCsv.WriteLine("Start Date;End Date;Fichier de configuration;Step Total; Step Executé;Status;Temps Total Exec");

            foreach (DataRow row in ds.Rows)
            {
                output = "";
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    // Each field is followed by ';', so every data line ends with one more ';'
                    // than the header has; fields come in table column order, matching the header.
                    output += row.ItemArray[i] + ";";
                }

                //Mise en place du tableau 
                fichierCsv.WriteLine(output);
            }
            fichierCsv.Close();

            log("INFO : Export terminé " + Environment.CurrentDirectory + "/" + dateString + "_ExportDataCsv_" + Path.GetFileName(argument[1]) + ".csv");
            Environment.Exit(0);


        }

        /// <summary>
        /// Never returns. After logging, it records the failed step and an ERROR summary row if the
        /// run's database is ready, tries to mail the temp log, closes the browser and ends with
        /// RC. Because it ends the process, code written after a call to it does not run.
        /// </summary>
        public void ErrorMessage(string msg, int RC)
        {
            log(msg);
            log("ERROR RC : " + RC);
            log("ERROR : Execution Total en " + totalExcution);


            //On recupere la derniere step ou le probléme c'est produit 
            dbMessageErrorStep = "RC " + RC + " Message d erreur : " + msg;
            dbDateEndStep = DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToString("HH:mm:ss");
            dbStatusStep = "ERROR";
            TimeSpan timeStep = DateTime.Now - startPgm;
            // startPgm marks the start of the current step, so the failed step's time runs from
            // that start to now.
            dbTpsExecStep = timeStep.ToString();

            // Dernier info du programme avant de fermer via l'error, une fois la base du run en place (StartProgramme)
            if (dbDateStart != null)
            {
                InsertDbTableStatistiqueStep(dbDateStart, dbDateStartStep, dbDateEndStep, dbFichierConfig, dbStep, dbStatusStep, dbMessageErrorStep, dbTpsExecStep);

                //Mise a jour des données dans le db sqllite 
                dbStatus = "ERROR";
                // If this insert fails, InsertDbTableStatistique ends the process with 29 instead
                // of RC, before the mail and the browser close.
                InsertDbTableStatistique();
            }


            // Envoi mail
            try
            {
                // When sending fails here, SendHtmlMail sees dbStatusStep set to ERROR and returns
                // instead of exiting, so the browser is still closed and RC is kept.
                if (sendMail == true)
                {
                    SendHtmlMail(ConfigMailfrom, ConfigMailfromDisplayName, ConfigMailsubjecte, ConfigMailmessage, ConfigMailAdresseMail, ConfigMailsSmtpServer, ConfigMailPort);
                }
            }
            catch
            {
            }

            //fermer les drivers
            try
            {
                // The try also covers a driver that was never created, as when the error comes
                // before ConfigNavigateur is scanned.
                driver.Quit();
            }
            catch
            {
            }

            Environment.Exit(RC);

        }

        /// <summary>
        /// Sends the report as HTML: the configured message followed by every line of this run's
        /// temp log. Any failure is written to the global log. It ends the process with code 21, except
        /// when called from ErrorMessage, which then goes on with its own code.
        /// </summary>
        public void SendHtmlMail(string from, string fromDisplayName, string subject, string message, String[] AdresseMail, string sSmtpServer, int port)
        {
            try
            {
                // instance the MailMessage and MailAddress classes
                MailMessage msg = new MailMessage();
                MailAddress address = new MailAddress(from, fromDisplayName);

                // Set the sender address and name
                msg.From = address;

                // Set the recipient address and add it to the MailMessage.To collection
                foreach (string elementMail in AdresseMail)
                {
                    // Recipients come from the ';'-split list; one malformed address throws before
                    // anything is sent, and the catch below handles it.
                    msg.To.Add(new MailAddress(elementMail));
                }

                // Set the subject and message text
                msg.Subject = subject;


                // traitement du message avec log a la fin 
                message += "<br><h>";
                // The temp log is read back at send time, so the mail holds every message logged
                // in this run up to this moment, the error lines included on the error path.
                StreamReader sr = new StreamReader(logCourant);
                string orderLines;
                while ((orderLines = sr.ReadLine()) != null)
                {
                    message += "<br>" + orderLines;
                }
                message += "<br><hr>By Galrovio's ";
                msg.Body = message;
                msg.IsBodyHtml = true;

                // send messege 
                SmtpClient client = new SmtpClient();

                // Only the host and port are set here; no credentials are given, and the client
                // keeps its other settings.
                client.Host = sSmtpServer;
                client.Port = port;
                client.Send(msg);

            }
            catch (Exception ee)
            {
                Console.WriteLine("ERROR :probléme pour envoyer un mail Message d'erreur : \n" + ee);
                Console.WriteLine("ERROR envoi mail impossible ");
                Console.WriteLine("RC 21 ");

                // Written straight to the global log rather than through log, so these lines don't
                // reach the temp log.
                StreamWriter fichierLogErrorMail = new System.IO.StreamWriter(fichierLog, true);
                fichierLogErrorMail.WriteLine("ERROR :probléme pour envoyer un mail Message d'erreur : \n" + ee);
                fichierLogErrorMail.WriteLine("ERROR envoi mail impossible ");
                fichierLogErrorMail.WriteLine("ERROR RC 21 ");
                fichierLogErrorMail.Close();

                // Appelé depuis ErrorMessage : on revient pour fermer le navigateur et garder son code
                if (dbStatusStep != "ERROR") Environment.Exit(21);
            }


        }


        /// <summary>
        /// Expects exactly eight '='-separated fields, the first being the keyword, so no value,
        /// the message included, may contain '='. With any other count it prints the expected form
        /// and ends with code 22 before sendMail is set.
        /// </summary>
        public void ConfigMail(string line)
        {
            string[] lineSplit = line.Split('=');

            if (lineSplit.Length != 8)
            {
                Console.WriteLine("ERROR : Erreur dans les configurations mails , il doit y avoir 7 parametres");
                Console.WriteLine("   ConfigMail=from=fromDisplayName=subject=message=AdresseMail=sSmtpServer=port");
                Console.WriteLine("\n   Exemple: ");
                Console.WriteLine("\n   ConfigMail=testeur@mail.example=Jean Testeur=subject=Bonjour <br> ci -joint le rapport du test <br> Cordialement=rapport01@mail.example;rapport02@mail.example=relais.mail.example=25");

                ErrorMessage("ERROR : Configuration Mail invalide  ", 22);
            }

            ConfigMailfrom = lineSplit[1];
            ConfigMailfromDisplayName = lineSplit[2];
            ConfigMailsubjecte = lineSplit[3];
            ConfigMailmessage = lineSplit[4];
            // A;B gives two recipients; spaces around the ';' are kept in the addresses.
            ConfigMailAdresseMail = lineSplit[5].Split(';');
            ConfigMailsSmtpServer = lineSplit[6];
            // A non-numeric port makes int.Parse throw.
            ConfigMailPort = int.Parse(lineSplit[7]);
            sendMail = true;

        }

        /// <summary>
        /// Each message goes three ways: the console, the global log and the per-run temp log. Each
        /// write opens its file in append mode and closes it, so earlier lines stay on disk if the
        /// process ends. A failed write is reported on the console and the program goes on.
        /// </summary>
        public void log(string msg)
        {
            //sauvegarde log dans un fichier txt
            try
            {
                Console.WriteLine(msg);

                // Sauvegarde Log fichier Global
                StreamWriter fichierLog = new System.IO.StreamWriter(this.fichierLog, true);
                fichierLog.WriteLine(msg);
                fichierLog.Close();

                //Sauvegarde Log pour l'envoi de mail
                StreamWriter fichierLogMail = new System.IO.StreamWriter(this.logCourant, true);
                fichierLogMail.WriteLine(msg);
                fichierLogMail.Close();
            }
            catch
            {
                Console.WriteLine("ERROR Impossible d'ecrire dans la log");
            }
        }

        /// <summary>
        /// Names are matched exactly, case included; any other name ends the process with code 3
        /// and leaves driver unset.
        /// </summary>
        public void ChoixNavigateur(String navigateur)
        {

            switch (navigateur)
            {
                case "Chrome": driver = new ChromeDriver(); break;
                case "IE": driver = new OpenQA.Selenium.IE.InternetExplorerDriver(); break;
                case "Firefox": driver = new OpenQA.Selenium.Firefox.FirefoxDriver(); break;
                case "Edge": driver = new OpenQA.Selenium.Edge.EdgeDriver(); break;
                default: ErrorMessage("ERROR : ChoixNavigateur doit etre Chrome ou IE ou Firefox ou Edge (attention au Majuscule)", 3); break;
            }

        }


        // Gestion du base SQLLite 
        public void InsertDbTableStatistique()
        {
            // Writes one summary row per run, all values as text. The values must be passed in the
            // order of the @p0 to @p6 placeholders, since InsertDbGeneric numbers parameters by
            // position. A failed insert ends the process with code 29.
            try
            {

                dbTpsExecTotal = totalExcution.ToString();

                //Mise a jour info du programme
                dbDateEnd = DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToString("HH:mm:ss");

                String requeteSql = "insert into tableStatistique (dateStart ,dateEnd, fichierConfig  ,NombreStep ,NombreStepExec ,Status ,TempsExecutionTotal  ) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
                InsertDbGeneric(requeteSql, dbDateStart, dbDateEnd, dbFichierConfig, dbNombreStep, dbNombreStepExecute.ToString(), dbStatus, dbTpsExecTotal);
            }
            catch
            {
                log("ERROR : probléme d'insert dans DB Sqllite");
                Console.WriteLine("RC 29 ");
                Environment.Exit(29);
            }
        }
        /// <summary>
        /// A failure here only logs a warning, so a step row may be missing while the run goes on.
        /// </summary>
        public void InsertDbTableStatistiqueStep(String dbDateStartArg, String dbDateStartStepArg, String dbDateEndStepArg, String dbFichierConfigArg, String dbStepArg, String dbStatusStepArg, String dbMessageErrorStepArg, String dbTpsExecStepArg)
        {
            try
            {
                String requeteSql = "insert into tableStatistiqueStep (dateStartProgramme ,dateStartStep, dateEndStep  ,fichierConfig ,StepName ,Status ,msgError,TempsExecutionStep ) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)";
                InsertDbGeneric(requeteSql, dbDateStartArg, dbDateStartStepArg, dbDateEndStepArg, dbFichierConfigArg, dbStepArg, dbStatusStepArg, dbMessageErrorStepArg, dbTpsExecStepArg);
            }
            catch
            {
                log("Warning : probléme d'insert dans DB Sqllite table tableStatistiqueStep ");
            }
        }


        /// <summary>
        /// Runs a statement without parameters against the scenario's database in the current
        /// directory.
        /// </summary>
        public void InsertDbGeneric(String sql)
        {

            maConnexion = new SQLiteConnection("Data Source=" + dbFichierConfig + ".sqllite; Version=3;");
            maConnexion.Open();

            commande = new SQLiteCommand(sql, maConnexion);

            commande.ExecuteNonQuery();
            maConnexion.Close();

        }

        public void InsertDbGeneric(String sql, params String[] valeurs)
        {

            maConnexion = new SQLiteConnection("Data Source=" + dbFichierConfig + ".sqllite; Version=3;");
            maConnexion.Open();

            commande = new SQLiteCommand(sql, maConnexion);
            for (int i = 0; i < valeurs.Length; i++)
            {
                commande.Parameters.AddWithValue("@p" + i, valeurs[i] ?? "");
            }

            commande.ExecuteNonQuery();
            maConnexion.Close();

        }

        /// <summary>
        /// Creates the database file in the current directory with two tables whose columns are all
        /// text. The column order of tableStatistique is also the column order of the CSV written
        /// by ExportFromSqlliteToCsv. A failure ends the process with code 27.
        /// </summary>
        public void CreationDb(String fichierUrlIni)
        {
            try
            {
                // PathDb sqllite 
                SQLiteConnection.CreateFile(Path.GetFileName(fichierUrlIni + ".sqllite"));

                maConnexion = new SQLiteConnection("Data Source=" + Path.GetFileName(fichierUrlIni) + ".sqllite; Version=3;");

                maConnexion.Open();

                commande = new SQLiteCommand("create table tableStatistique (dateStart text, dateEnd text , fichierConfig text ,NombreStep text,NombreStepExec text , Status text,TempsExecutionTotal text)", maConnexion);
                commande.ExecuteNonQuery();

                commande = new SQLiteCommand("create table tableStatistiqueStep (dateStartProgramme text ,dateStartStep text, dateEndStep text , fichierConfig text , StepName text ,Status text,msgError text, TempsExecutionStep text)", maConnexion);
                commande.ExecuteNonQuery();

                maConnexion.Close();

                log("INFO : DB Cree " + fichierUrlIni + ".sqllite");

            }

            catch
            {
                log("ERROR : probléme creation dans DB Sqllite");
                Console.WriteLine("RC 27 ");
                Environment.Exit(27);
            }

        }
      
        /// <summary>
        /// Saves the browser's current screenshot under the screenshot prefix plus '_' plus the
        /// given name; a failure ends the process with code 32 through ErrorMessage.
        /// </summary>
        public void PrintScreen(String fileName)
        {
          //Stop programme 
            try
            {
                Screenshot sc = ((ITakesScreenshot)driver).GetScreenshot();
                sc.SaveAsFile(pathPrintScreen+"_"+fileName);

            }
            catch(Exception e)
            {
                ErrorMessage("ERROR : Erreur lors de la prise du print Screen \n" +e, 32);
                throw;
            }
        }
        
    }
}
