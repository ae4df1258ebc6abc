/*
 * Turns a selected parts list into text and delivers it to another program's window.
 * FormatPartListToStringByFormatName looks up a template and enforces its record limit.
 * FormatPartListToStringByFormatTemplate wraps the parts in an XML document and renders it through
 * GenericPartsWriter, after escapeDelayTokens has rewritten delay tokens into escape markers.
 * SendKeysToTargetWindow types the result in segments and sleeps at each marker. Before keys are
 * sent, PrepareTargetWindow launches or finds the target window, and DockToTarget places this
 * application's window beside it using the screen helpers and the display scale. One static field
 * holds the launched process for both launch paths.
 */
using SoltaLio.Domain;
using SoltaLio.PartsWriterUtility;
using SendKeys;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using String = System.String;

namespace SoltaLio.Pia
{
    /// <summary>
    /// All members are static, so state lives in static fields and in the PIA4RuntimeController
    /// properties this class reads and writes.
    /// </summary>
    public class PIA4KESController
    {

        [DllImport("user32.dll")]
        internal static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Used by LaunchProgramWindow to show the launched program's main window before forcing it
        /// to the foreground.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);
        /// <summary>
        /// The logger is named after the declaring type, found by reflection, so its output can be
        /// filtered under this class's name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the one process started by PrepareTargetWindow or LaunchProgramWindow. Both
        /// methods reuse it while its process id is still running and replace it otherwise, so the
        /// target program is not started twice.
        /// </summary>
        private static Process processProgramLaunch = null;
        /// <summary>
        /// Looks up localized message and title text by key, for the current UI culture.
        /// </summary>
        private static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Formats a part list according to the configured information for the given formatName.
        /// </summary>
        /// <param name="partsList"></param>
        /// <param name="formatName"></param>
        /// <returns></returns>
        public static String FormatPartListToStringByFormatName(List<MainWindow.PartInfo> partsList, String formatName)
        {
            // The template comes from saved configuration, so an unknown formatName yields
            // whatever getConfiguredFormat returns for it.
            String formatTemplate =
                PIA4RuntimeController.getConfiguredFormat(formatName); //Get the format template to be used here

            // A record-limit token that is missing or not an integer makes TryParse fail, and a
            // value of 0 also means no limit. For example, a limit of 10 with 12 selected parts
            // shows the error and throws, while 10 or fewer parts pass through.
            int maxParts = -1;

            //This block is for validating that only numberOfParts is only formatted
            if (int.TryParse(FileWritingUtility.getTokenValue(formatTemplate, Constants.MAX_RECORD_TOKEN), out maxParts) && //If the result is a number
               maxParts != 0 && partsList.Count > maxParts) //Not zero and parts selected is larger
            {
                String errorMessage = GetResourceString(PIA4Constants.PIA_TOO_MANY_PARTS_SELECTED);
                System.Windows.MessageBox.Show(errorMessage, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE),
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                // This exception is not caught here and reaches the caller, after the user has
                // seen the message box.
                throw new Exception(errorMessage + " >> " + formatName);
            }

            return FormatPartListToStringByFormatTemplate(partsList, formatTemplate);
        }
        /// <summary>
        /// Formats a part list according to the given format template.  Use this function for the WriteFileOnle session.
        /// Does not use any saved information, so format can be dynamic.
        /// </summary>
        /// <param name="partsList"></param>
        /// <param name="formatTemplate"></param>
        /// <returns></returns>
        public static String FormatPartListToStringByFormatTemplate(List<MainWindow.PartInfo> partsList, String formatTemplate)
        {
            // Anything below that throws is logged and rethrown, so callers never receive an
            // empty string in place of the formatted parts.
            String formattedString = "";
            StringBuilder inputString = new StringBuilder();

            try
            {
                // The parts are sent to the writer as an XML document: Parts holds one Part per
                // entry, each with PartNumber, Quantity and Description. Each value is
                // entity-escaped so that characters such as < or & in a description cannot break
                // the structure.
                inputString.Append("<Parts>");
                foreach (MainWindow.PartInfo partInfo in partsList)
                {
                    inputString.Append("<Part>");
                    inputString.Append("<PartNumber>" +
                                       FileWritingUtility.escapeXmlEntities(partInfo.PartNumber) + "</PartNumber>");
                    inputString.Append("<Quantity>" + FileWritingUtility.escapeXmlEntities(partInfo.Quantity) +
                                       "</Quantity>");
                    inputString.Append("<Description>" +
                                       FileWritingUtility.escapeXmlEntities(partInfo.Description) + "</Description>");
                    inputString.Append("</Part>");
                }
                inputString.Append("</Parts>");
                // The template is escaped first, so delay tokens reach the output as escape
                // markers that SendKeysToTargetWindow can split on. An empty array is passed as
                // the last argument.
                formattedString = GenericPartsWriter.getFormattedData(inputString.ToString(),
                    escapeDelayTokens(formatTemplate), new String[] {});
            }
            catch (Exception e)
            {
                // Failures are logged at debug level and reach the caller.
                log.Debug("Exception occurred :: PIA4KESController :: formatPartListToString:: " + e.Message);
                throw;
            }

            return formattedString;
        }

        /// <summary>
        /// In some cases, there will be tokens within the template that will appear like a Delay token.  It would be
        /// impossible to know the difference in the delay folder placement tokens and the other type of tokens.  To
        /// prevent it from preventing an actual token from being removed, we need to esacpe the potential tokens.
        /// </summary>
        /// <param name="formatTemplate"></param>
        /// <returns></returns>
        public static string escapeDelayTokens(String formatTemplate)
        {
            int currentPos;
            // The first 7 characters from the start of a match are skipped as the token's name.
            // The text from there up to the closing % is taken as the delay value.
            int promptTokenNameLength = PIA4Constants.DELAY_OFFSET;
            // Each pass rewrites the first remaining delay token in place, so the loop ends once
            // no unescaped signature is left. This assumes the inserted escape markers do not
            // themselves contain the signature.
            while ((currentPos = formatTemplate.IndexOf(PIA4Constants.DELAY_SIG_PERCENT)) >= 0)
            {
                // The search starts after the match, so the token's own leading % is not taken as
                // its end.
                int endingPercent = formatTemplate.IndexOf("%", currentPos + 1);
                if (endingPercent < 0)
                {
                    log.Warn("Format contains a Delay token with no ending %");
                    // An unterminated token stops all further escaping, and the template is
                    // returned with the tokens rewritten so far.
                    break;
                }

                // Worked example: a token starting at index 10 whose closing % is at index 20
                // spans 11 characters. Its delay text starts at 17 and is 20 - 17 = 3 characters
                // long; those 3 characters are wrapped in the start and end markers.
                int fullLength = (endingPercent + 1) - currentPos;
                int msDelayLength = endingPercent - (currentPos + promptTokenNameLength);
                string newToken = PIA4Constants.DELAY_ESC_START + formatTemplate.Substring(currentPos + promptTokenNameLength, msDelayLength) + PIA4Constants.DELAY_ESC_END;
                formatTemplate = formatTemplate.Remove(currentPos, fullLength).Insert(currentPos, newToken);
            }

            return formatTemplate;
        }

        /// <summary>
        /// Parses a string with includes the @(50) delay tokens, and splits out these delay tokens.  It then
        /// passes the resulting strings and @50 to the sendkeys function, where the delay object will handle
        /// that appropriately.  This function needed to support the "Escape Sequence" concept,
        /// so any time a delay token occured, it was preceded by '/(' and ended by ')/'.  With that, it would be possible
        /// to Send Key back to PIA that included the '@(' characters.
        /// </summary>
        /// <param name="formattedParts"></param>
        public static void SendKeysToTargetWindow(String formattedParts)
        {
            try
            {
                // One result variable is passed to every Sendkey call, and its value is not
                // checked here.
                short sendResult = 0;
                while (true)
                {
                    // The loop consumes formattedParts from the front. Each pass sends the text
                    // before the next start marker, sleeps for that marker's value, then drops
                    // everything up to and including the end marker.
                    int currentIndex = formattedParts.IndexOf(
                        PIA4Constants
                            .DELAY_ESC_START); //Start with the escape sequence, since that will be unique to delay tokens.
                    if (currentIndex < 0)
                    {
                        // No more delay delimiters, send whatever is remaining (if anything), and then complete
                        if (formattedParts.Length > 0)
                        {
                            log.Info("Sending final segment >" + formattedParts + "<");
                            // Text after the last marker, or the whole string when it has no
                            // markers, is sent here. An empty remainder sends nothing.
                            Keysend.Sendkey(ref formattedParts, ref sendResult);
                        }

                        return; //All done
                    }

                    // The search begins after the start marker, so an end marker is only matched
                    // after it.
                    int endEscapeIndex = formattedParts.IndexOf(PIA4Constants.DELAY_ESC_END, currentIndex + 1);
                    if (endEscapeIndex < 0)
                    {
                        // Because the catch below only logs, a missing end marker stops the run:
                        // text before this marker has already been typed and the rest is never
                        // sent.
                        throw new Exception("Could not find end of delay escape sequence");
                    }

                    //Send everything before the start of the escape sequence.
                    String beforeFirstDelayString = formattedParts.Substring(0, currentIndex);
                    // The offsets assume the start marker is two characters long. For example,
                    // text A, a start marker, 250, an end marker, then B sends A, waits 250 ms,
                    // and then sends B as the final segment.
                    String delayString = formattedParts.Substring(currentIndex + 2, endEscapeIndex - (currentIndex + 2));

                    if (beforeFirstDelayString.Length > 0)
                    {
                        log.Info("Sending segment >" + beforeFirstDelayString + "<");
                        Keysend.Sendkey(ref beforeFirstDelayString, ref sendResult);
                    }

                    // A delay value that is not an integer throws here. The catch below ends the
                    // run, and the remaining text is not typed.
                    int delayMs = int.Parse(delayString);
                    // Zero or negative delays are parsed but skipped, so a marker of 0 only splits
                    // the text into two sends.
                    if (delayMs > 0)
                    {
                        log.Info("Applying delay of >" + delayMs + "ms<");
                        Thread.Sleep(int.Parse(delayString));
                    }

                    //Start the process all over with what we have left. No need for recursion in this case.
                    formattedParts = formattedParts.Remove(0, endEscapeIndex + 2);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers cannot tell whether all the text was
                // typed.
                log.Error("Exception occurred :: PIA4KESController::sendKeysToTargetWindow::" + e.Message);
            }
        }

        /// <summary>
        /// Chooses among three modes in order. WriteFileOnly needs no window. LaunchApp starts the
        /// configured program, or reuses it while it still runs, and brings it forward without
        /// docking. Otherwise an existing window is found by title, activated and docked. Any
        /// failure is logged and rethrown, so callers see why no keys can be sent.
        /// </summary>
        public static void PrepareTargetWindow(PIA4SessionConfig sessionConfig, ConfigurationSettings configSettings)
        {
            //This function is going to take the settings for the sessionConfig and figure out 
            //2 things.  1) The absolute X/Y that PIA should be placed at, and 2) The absolute X/Y of the editbox for the partlist.
            //If LaunchApp is selected, then searching for the target window is skipped, and the the program 
            //(using ProgramPath) is brought up
            IntPtr targetWindow = new IntPtr();
            bool windowFound = false;
            try
            {
                if (sessionConfig.WriteFileOnly)
                {
                    //There's nothing to do in this case.
                    log.Debug("PrepareTargetWindow, WriteFileOnly, so no window prep required");
                    return;
                }
                else if (sessionConfig.LaunchApp)
                {
                    // A process that has exited since it was launched is detected by its id, and a
                    // fresh one is started from ProgramPath.
                    if (processProgramLaunch == null || !IsProgrammRunning(processProgramLaunch.Id))
                    {
                        log.Debug("PrepareTargetWindow, launch and bring to foreground");
                            processProgramLaunch = Process.Start(sessionConfig.ProgramPath);
                    }
                    // Window maybe already there. Bring to foreground.
                    WinUtilities.ForceForegroundWindow(processProgramLaunch.MainWindowHandle);
                    // In this mode the handle is recorded but DockToTarget is not called, so this
                    // application's window position is left unchanged.
                    targetWindow = processProgramLaunch.MainWindowHandle;
                }
                else
                {
                    // Try to find a window with the title containing our 
                    int tryCount = configSettings.TargetWinSearchCount;
                    log.Debug("<< Count for retrying the target window >> " + tryCount);
                    int searchingCount = 0;
                    // The wait grows by 500 ms per try and happens before each search. With a
                    // count of 4, the waits are 0, 500, 1000 and 1500 ms, about 3 seconds in all
                    // before giving up.
                    int waitMS = 0; //From 0 to 500 to 1000 to 1500ms etc.


                    while (searchingCount < tryCount && !windowFound)
                    {
                        log.Debug("<< round >> " + searchingCount + " << for checking the target window >>");
                        log.Debug("<< Going to wait for >> " + waitMS + " << millisecs before resuming the searching of target window >>");
                        Thread.Sleep(waitMS);

                        if (string.IsNullOrEmpty(sessionConfig.WindowTitle))
                        {
                            // This check sits inside the loop, so it only runs when at least one
                            // search attempt is made.
                            throw new Exception("WindowTitle cannot be empty");
                        }

                        foreach (IntPtr hWnd in WinUtilities.FindWindowsWithText(sessionConfig.WindowTitle))
                        {
                            log.Debug("FindWindowsWithText returned matching window hwnd >" + hWnd +
                                      "<");
                            //The first one, in case more than one was returned
                            if (!windowFound)
                            {
                                targetWindow = hWnd;
                                windowFound = true;
                            }
                        }
                        searchingCount += 1;
                        waitMS += 500;
                    }

                    // The user sees a localized message naming the session, and then the exception
                    // carries the title and session name into the log through the catch below.
                    if (!windowFound)
                    {
                        String failInfo, checkTitleInfo;
                        failInfo = GetResourceString(PIA4Constants.PIA_COULD_NOT_FIND_TARGET_WINDOW);
                        checkTitleInfo = GetResourceString(PIA4Constants.PIA_PLEASE_CHECK_WINDOW_TITLE);
                        System.Windows.MessageBox.Show(failInfo + " \"" + sessionConfig.SessionName + "\". " + checkTitleInfo,
                            GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Hand);
                        throw new
                            Exception("Target window with title >" + sessionConfig.WindowTitle +
                                      "< cannot be found for session >" + sessionConfig.SessionName + "<");
                    }

                    WinUtilities.ActivateWindow(targetWindow);
                    DockToTarget(targetWindow, sessionConfig);
                }
            }
            catch (Exception e)
            {
                log.Debug("Exception occurred :: PIA4KESController :: PrepareTargetWindow::" + e.Message);
                throw e;
            }
        }

        public static void DockToTarget(IntPtr targetWindow, PIA4SessionConfig sessionConfig)
        {
            log.Debug("DockToTarget enter");
            try
            {
                LogScreenCharacteristics();

                //This scale ratio happens when you don't have 100% scaling setting when you set your display
                double scaleSize = Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
                log.Debug("<< scaleSize of current primary screen >>" + scaleSize);

                WinUtilities.RECT targetRect;
                // The HandleRef ties PIA4WinController.Instance to the handle, so the controller
                // stays alive for the duration of the native call.
                if (!WinUtilities.GetWindowRectAdjusted(new HandleRef(PIA4WinController.Instance, targetWindow),
                        out targetRect))
                {
                    throw new Exception("Unable to determine target window bounds");
                }

                LogTargetWindowCharacteristics(targetRect);
                Point pPia;
                // Only left, right and bottom are recognized, in any letter case. Any other value,
                // including top, docks above the target. A null orientation throws, and the catch
                // below leaves the window position unchanged.
                switch (sessionConfig.WindowOrientation.ToLowerInvariant())
                {
                    case PIA4Constants.ORIENTATION_LEFT:
                        pPia = DeterminePiaPointLeftDock(targetRect, scaleSize);
                        break;
                    case PIA4Constants.ORIENTATION_RIGHT:
                        pPia = DeterminePiaPointRightDock(targetRect, scaleSize);
                        break;
                    case PIA4Constants.ORIENTATION_BOTTOM:
                        pPia = DeterminePiaPointBottomDock(targetRect, scaleSize);
                        break;
                    default: //Top
                        pPia = DeterminePiaPointTopDock(targetRect, scaleSize);
                        break;
                }

                log.Debug("Final PIA destination >" + pPia);

                //Move PIA into place. We do not require the PIA dialog to be visible at this point, we just
                //need to know its width and height.  The sendkeys will actually unhide it.
                PIA4RuntimeController.WindowLeft = pPia.X;
                PIA4RuntimeController.WindowTop = pPia.Y;
            }
            catch (Exception e)
            {
                // Docking failures are logged and swallowed, so PrepareTargetWindow still succeeds
                // with the old position.
                log.Debug("Exception occurred >> PIA4KESController::DockToTarget::" + e.Message);
            }
        }

        /// <summary>
        /// Places the window to the left of the target, with its top at the target's top plus
        /// MARGIN_Y. WindowWidth and the margins are in WPF units, so they are scaled to physical
        /// pixels for the comparison and the result is divided back.
        /// </summary>
        public static Point DeterminePiaPointLeftDock(WinUtilities.RECT rct, double scaleSize)
        {
            log.Debug("DeterminePiaPointLeftDock enter");
            Point resultPoint = new Point();
            int maxLeft = GetMaxLeftScreenBounds(rct);
            int maxTop = GetMinTopScreenBounds(rct);
            resultPoint.Y = (rct.Top + PIA4Constants.MARGIN_Y) / scaleSize;
            // The window fits if the target's left edge, less the window width and two margins,
            // stays right of the screen's left bound. At scale 1, with Left 800, width 300 and
            // margin 10, that gives 800 - 320 = 480, which is greater than 0, so X = 800 - 310 =
            // 490.
            if (rct.Left - (PIA4RuntimeController.WindowWidth + PIA4Constants.MARGIN_X + PIA4Constants.MARGIN_X) * scaleSize > maxLeft)
            {
                resultPoint.X = rct.Left / scaleSize - (PIA4RuntimeController.WindowWidth + PIA4Constants.MARGIN_X);
            }
            else
            {
                // Without room, the window is pinned one margin inside the left edge of the
                // target's screen, which may overlap the target.
                resultPoint.X = maxLeft / scaleSize + PIA4Constants.MARGIN_X;
                log.Debug("PIA will fall off the left side of the screen, adjusting to maxLeft");
            }
            log.Debug("DeterminePiaPointLeftDock returning point (" + resultPoint.X + ", " + resultPoint.Y + ")");
            return resultPoint;
        }

        /// <summary>
        /// Mirrors the left dock. The window goes one margin right of the target when the window
        /// and two margins fit before the screen's right bound; otherwise it is right-aligned to
        /// the screen, one margin in.
        /// </summary>
        public static Point DeterminePiaPointRightDock(WinUtilities.RECT rct, double scaleSize)
        {
            log.Debug("DeterminePiaPointRightDock enter");
            Point resultPoint = new Point();
            int maxRight = GetMaxRightScreenBounds(rct);
            resultPoint.Y = (rct.Top + PIA4Constants.MARGIN_Y)  / scaleSize;
            int targetWidth = GetTargetWidth(rct);
            if (rct.Right + (PIA4Constants.MARGIN_X + PIA4Constants.MARGIN_X + PIA4RuntimeController.WindowWidth) * scaleSize <= maxRight)
            {
                resultPoint.X = rct.Right / scaleSize + PIA4Constants.MARGIN_X;
            }
            else
            {
                resultPoint.X = maxRight / scaleSize - (PIA4RuntimeController.WindowWidth + PIA4Constants.MARGIN_X);
                log.Debug("PIA will fall off the right side of the screen, adjusting to maxRight");
            }
            log.Debug("DeterminePiaPointRightDock returning point (" + resultPoint.X + ", " + resultPoint.Y + ")");
            return resultPoint;
        }

        /// <summary>
        /// Aligns the window horizontally with the target, clamped to the target's screen, and
        /// places it above the target when there is room.
        /// </summary>
        public static Point DeterminePiaPointTopDock(WinUtilities.RECT rct, double scaleSize)
        {
            log.Debug("DeterminePiaPointTopDock enter");
            Point resultPoint = new Point();
            int maxLeft = GetMaxLeftScreenBounds(rct);
            int maxTop = GetMinTopScreenBounds(rct);
            int maxRight = GetMaxRightScreenBounds(rct);
            // If the target's left edge is left of its screen's left bound, the window starts one
            // margin inside the screen. If the target's right edge is within the screen, the
            // window aligns with the target's left edge plus a margin. Otherwise it is
            // right-aligned to the screen edge.
            if (rct.Left < maxLeft)
            {
                resultPoint.X = maxLeft / scaleSize + PIA4Constants.MARGIN_X;
            }
            else if (rct.Right <= maxRight)
            {
                resultPoint.X = (rct.Left + PIA4Constants.MARGIN_X) / scaleSize;
            }
            else
            {
                resultPoint.X = maxRight / scaleSize - (PIA4RuntimeController.WindowWidth + PIA4Constants.MARGIN_X);
                log.Debug("PIA will fall off the right side of the screen, adjusting to maxRight");
            }

            // The window goes above the target only if its height plus MARGIN_Y, scaled to pixels,
            // still ends below the screen's top bound. Otherwise it is pinned to that top and may
            // cover the target.
            if (rct.Top - (PIA4Constants.MARGIN_Y + PIA4RuntimeController.WindowHeight) * scaleSize > maxTop)
            {
                resultPoint.Y = rct.Top / scaleSize - (PIA4Constants.MARGIN_Y + PIA4RuntimeController.WindowHeight);
            }
            else
            {
                resultPoint.Y = maxTop / scaleSize;
                log.Debug("PIA will fall off the top of the screen, adjusting to screen top");
            }

            log.Debug("DeterminePiaPointTopDock returning point (" + resultPoint.X + ", " + resultPoint.Y + ")");
            return resultPoint;
        }

        /// <summary>
        /// Uses the same horizontal rule as the top dock, and places the window below the target
        /// unless that would pass the bottom of the screen's working area.
        /// </summary>
        public static Point DeterminePiaPointBottomDock(WinUtilities.RECT rct, double scaleSize)
        {
            log.Debug("DeterminePiaPointBottomDock enter");
            Point resultPoint = new Point();
            int maxBottom = GetMaxHeightScreenBounds(rct);
            int maxLeft = GetMaxLeftScreenBounds(rct);
            int maxRight = GetMaxRightScreenBounds(rct);

            if (rct.Left < maxLeft)
            {
                resultPoint.X = maxLeft / scaleSize + PIA4Constants.MARGIN_X;
            }
            else if (rct.Right <= maxRight)
            {
                resultPoint.X = (rct.Left + PIA4Constants.MARGIN_X) / scaleSize;
            }
            else
            {
                resultPoint.X = maxRight / scaleSize - (PIA4RuntimeController.WindowWidth + PIA4Constants.MARGIN_X);
                log.Debug("PIA will fall off the right side of the screen, adjusting to maxRight");
            }

            // MARGIN_Y is added here without scaling, while WindowHeight is scaled. When the space
            // check fails, the window is pinned so that its bottom sits one margin above the
            // working area's bottom.
            if (maxBottom - (rct.Bottom + PIA4Constants.MARGIN_Y + PIA4RuntimeController.WindowHeight * scaleSize) > 0)
            {
                resultPoint.Y = rct.Bottom / scaleSize + PIA4Constants.MARGIN_Y;
            }
            else
            {
                resultPoint.Y = maxBottom / scaleSize - (PIA4RuntimeController.WindowHeight + PIA4Constants.MARGIN_Y);
                log.Debug("PIA will fall off the bottom of the screen, adjusting to screen top");
            }

            log.Debug("DeterminePiaPointBottomDock returning point (" + resultPoint.X + ", " + resultPoint.Y + ")");
            return resultPoint;
        }

        /// <summary>
        /// For any rectangle with Left ≤ Right, every branch gives Right - Left. For example, Left
        /// -1920 and Right -200 gives |1920 - 200| = 1720, and Left -100 and Right 500 gives 600.
        /// </summary>
        public static int GetTargetWidth(WinUtilities.RECT rct)
        {
            int resultWidth = 0;
            if (rct.Left < 0 && rct.Right < 0)
            {
                resultWidth = Math.Abs(Math.Abs(rct.Left) - Math.Abs(rct.Right));
            }
            else if (rct.Left > 0 && rct.Right > 0)
            {
                resultWidth = rct.Right - rct.Left;
            }
            else
            {
                resultWidth = Math.Abs(rct.Left) + Math.Abs(rct.Right);
            }
            return resultWidth;
        }

        /// <summary>
        /// Returns the top of the screen that contains the target's top-left corner. If no screen
        /// contains it, returns the largest Top among all screens, never less than 0. For example,
        /// with screens at tops 0 and -1080 and the corner on neither, the result is 0.
        /// </summary>
        public static int GetMinTopScreenBounds(WinUtilities.RECT rct)
        {
            int resultTop = 0;//set this value to 0 to avoide too always showing on screen with the max height
            int possibleTop = 0;
            string screenDevice = "";
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(rct.Left, rct.Top))
                {
                    resultTop = screen.Bounds.Top;
                    screenDevice = screen.DeviceName;
                    break;
                }
                if (screen.Bounds.Top > possibleTop)
                {
                    possibleTop = screen.Bounds.Top;
                }
            }
            // An empty device name means no screen contained the corner, so the fallback value is
            // used.
            if (screenDevice.Equals(""))
            {
                resultTop = possibleTop;
            }
            log.Debug("GetMinTopScreenBounds >" + resultTop + "< on screen >" + screenDevice + "<");
            return resultTop;
        }

        /// <summary>
        /// Returns the X of the screen containing the target's top-left corner. Otherwise returns
        /// the smallest screen X seen, if that is below the starting value of 1. For example, with
        /// screens at X 0 and -1920 and the corner on neither, the result is -1920.
        /// </summary>
        public static int GetMaxLeftScreenBounds(WinUtilities.RECT rct)
        {
            int resultLeft = 1;
            string screenDevice = "";
            foreach (Screen screen in Screen.AllScreens)
            {
                // The loop stops at the containing screen, so its X wins even if an earlier screen
                // lowered the running minimum.
                if (screen.Bounds.Contains(rct.Left, rct.Top))
                {
                    resultLeft = screen.Bounds.X;
                    screenDevice = screen.DeviceName;
                    break;
                }
                else if (resultLeft > screen.Bounds.X)
                {
                    resultLeft = screen.Bounds.X;
                    screenDevice = screen.DeviceName;
                }
            }
            log.Debug("GetMaxLeftScreenBounds >" + resultLeft + "< on screen >" + screenDevice + "<");
            return resultLeft;
        }

        /// <summary>
        /// Returns the right edge of the screen containing the target's top-left corner. Without
        /// one, the result moves to a screen's Right whenever the running value is at or left of
        /// that screen's X, so the answer depends on the order of Screen.AllScreens. For screens
        /// 0–1920 and 1920–3840 in that order, the result goes from -1 to 1920 to 3840.
        /// </summary>
        public static int GetMaxRightScreenBounds(WinUtilities.RECT rct)
        {
            int resultRight = -1;
            string screenDevice = "";
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(rct.Left, rct.Top))
                {
                    resultRight = screen.Bounds.Right;
                    screenDevice = screen.DeviceName;
                    break;
                }
                else if (resultRight <= screen.Bounds.X) //to prevent the maxright set to 0 to avoid it fall off the screen
                {
                    resultRight = screen.Bounds.Right;
                    screenDevice = screen.DeviceName;
                }
            }
            log.Debug("GetMaxRightScreenBounds >" + resultRight + "< on screen >" + screenDevice + "<");
            return resultRight;
        }
        /// <summary>
        /// Gives the bottom of the usable area as the working-area height plus the screen's top.
        /// For a screen at Y 0 with bounds height 1080 and working height 1040, the result is 1040.
        /// The containing screen is used if there is one; otherwise the fallback mirrors the
        /// right-bound rule, taking a screen whenever the running value is at or above its bottom.
        /// </summary>
        public static int GetMaxHeightScreenBounds(WinUtilities.RECT rct)
        {
            int resultBottom = -1;
            string screenDevice = "";
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(rct.Left, rct.Top))
                {
                    // The device name is not recorded in this branch, so the log line shows an
                    // empty device when a containing screen is found.
                    resultBottom = screen.WorkingArea.Height + screen.Bounds.Y;
                    break;
                }
                else if (resultBottom <= screen.Bounds.Height + screen.Bounds.Y)
                {
                    resultBottom = screen.WorkingArea.Height + screen.Bounds.Y;
                    screenDevice = screen.DeviceName;
                }
            }
            log.Debug("GetMaxRightScreenBounds >" + resultBottom + "< on screen >" + screenDevice + "<");
            return resultBottom;
        }

        public static void LogScreenCharacteristics()
        {
            // The scan runs only when debug logging is on, so it costs nothing otherwise.
            if (log.IsDebugEnabled)
            {
                log.Debug("======== Screen Characteristics ========");

                foreach (Screen screen in Screen.AllScreens)
                {
                    log.Debug("Device Name: " + screen.DeviceName);
                    log.Debug("Bounds: " + screen.Bounds);
                    log.Debug("Type: " + screen.GetType());
                    log.Debug("Working Area: " + screen.WorkingArea);
                    log.Debug("Primary Screen: " + screen.Primary);
                    // Each screen's physical width is divided by the primary screen's WPF width.
                    // For secondary screens this shows their size relative to the primary screen,
                    // not their own scaling.
                    log.Debug("Screen scale size: " + (screen.Bounds.Width / System.Windows.SystemParameters.PrimaryScreenWidth));
                }

                log.Debug("========================================");
            }
        }
        public static void LogTargetWindowCharacteristics(WinUtilities.RECT rect)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("======== Target Window Characteristics ========");
                log.Debug("Target window bounds Left >" + rect.Left + "< Right >" + rect.Right + "< Top >" + rect.Top + "< Bottom >" + rect.Bottom + "<");
            }
        }

        /// <summary>
        /// Starts the program on first use or after it has exited, and otherwise brings the running
        /// instance forward. In each case the window is shown and then forced to the foreground.
        /// Errors are logged at debug level and swallowed.
        /// </summary>
        public static void LaunchProgramWindow(String programToLaunch)
        {
            try
            {
                if (processProgramLaunch == null)
                {
                    processProgramLaunch = Process.Start(programToLaunch);
                    IntPtr launchedWindow = processProgramLaunch.MainWindowHandle;
                    ShowWindow(launchedWindow, 1);
                    WinUtilities.ForceForegroundWindow(launchedWindow);
                }
                else if (IsProgrammRunning(processProgramLaunch.Id))
                {
                    ShowWindow(processProgramLaunch.MainWindowHandle, 1);
                    WinUtilities.ForceForegroundWindow(processProgramLaunch.MainWindowHandle);
                }
                else
                {
                    processProgramLaunch = Process.Start(programToLaunch);
                    ShowWindow(processProgramLaunch.MainWindowHandle, 1);
                    WinUtilities.ForceForegroundWindow(processProgramLaunch.MainWindowHandle);
                }


            }
            catch (Exception e)
            {
                log.Debug("Exception occurred >> PIA4KESController::LaunchProgramWindow::" + e.Message);
            }
        }

        /// <summary>
        /// GetProcessById throws ArgumentException when no process has that id, and both that and
        /// InvalidOperationException are read as not running.
        /// </summary>
        private static Boolean IsProgrammRunning(int id)
        {
            try
            {
                Process.GetProcessById(id);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first process whose name matches exactly, by ordinal and case-sensitive
        /// comparison. If none matches, it returns a new Process object that was never started, not
        /// null.
        /// </summary>
        public static Process GetProgrammLaunch(String processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            Process newProcess = new Process();
            foreach (Process process in processes)
            {
                if (process.ProcessName.ToString().Equals(processName))
                {
                    return process;
                }
            }
            return newProcess;
        }

        /// <summary>
        /// ResourceManager returns null for a key it does not have, so callers can receive null
        /// message text.
        /// </summary>
        public static String GetResourceString(String resourceKey)
        {
            return StringsResources.GetString(resourceKey);
        }
    }
}
