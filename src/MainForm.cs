/*
 * Runs a MIDI drum step sequencer and instrument picker in one window: a clickable keyboard across
 * the top, transport and file buttons, and in drum mode an 8-row step grid below the keyboard. A
 * 10 ms timer compares the elapsed DateTime ticks with a step length derived from bpm. While
 * Channel is 9 and replay is on, it walks TickCounter through RhythmPattern and passes each set
 * row's drum number from rychoi to midionline.play1tone. Clicks are hit-tested against the same
 * geometry the paint handlers draw from, and that geometry lives in shared static fields. Group
 * index 0 switches to drum mode; other groups set ProgramNumber from the group and instrument
 * index. Patterns are saved and loaded as text: bar count, then bpm, then one line per grid row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Toub.Sound.Midi;

namespace VelroZo

{
	public class MainForm : Form
	{
		/// <summary>
		/// Folder holding the executable; f1_paint loads its skin and button images from here.
		/// </summary>
		private static string progdir =  AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// MIDI program chosen in the instrument boxes, computed as group row times 8 plus the
		/// instrument slot, and shown in ProgramTextBox.
		/// </summary>
		internal static byte  ProgramNumber     =  0;
		internal static byte  OldProgramNumber  =  0;
		/// <summary>
		/// The Drums button saves ProgramNumber here, and the Piano button returns to it.
		/// </summary>
		internal static byte  lastpgmbeforedrums = 0;
		/// <summary>
		/// The value 9 means drum mode. The timer plays the grid, the grid and drum labels are
		/// painted, and keyboard clicks map to drum numbers. cbgroup_SIC sets 0 for instrument
		/// mode.
		/// </summary>
		internal static byte  Channel     =  0;
		internal static byte  oldchn  =  0;

		/// <summary>
		/// Number of bars looped and written as the first line of a pattern file; trbars keeps it
		/// in 1..8, and each bar spans TicksPerBeat steps.
		/// </summary>
		internal static byte  barsdisplay  =  4;

		private int   widform         =  800;
		private int   heiform         =  576;
		/// <summary>
		/// Keyboard rectangle (left, top, width, height in client pixels); f1_paint draws it and
		/// f1_Click hit-tests against these same values.
		/// </summary>
		private int   xpi             =  8;
		private int   ypi             =  60;
		private int   widpi           =  768;
		private int   heipi           =  72;
		/// <summary>
		/// Width of one key in pixels, set by the zoom bar; widpi / keypixpi gives the number of
		/// keys drawn, e.g. 768 / 16 = 48.
		/// </summary>
		private int   keypixpi        =  16;
		/// <summary>
		/// The zoom and octave in use when drum mode starts are saved here, and a melodic group
		/// brings them back.
		/// </summary>
		private int   lastinstkeypixpi = 16;
		/// <summary>
		/// Octave offset of the leftmost key, so a click adds octpi * 12 to the key index. oldoctpi
		/// keeps the octave slider's choice while the smallest zoom forces octpi to 0.
		/// </summary>
		private int   octpi           =  3;
		private int   oldoctpi        =  3;
		private int   lastinstoctpi   =  3;
		/// <summary>
		/// Key index relative to the leftmost drawn key; it places the marker drawn by drawnowkey.
		/// </summary>
		private int   keynr           =  0;

		/// <summary>
		/// Last note or drum number sent from a keyboard click; drawrytlin assigns it to a grid
		/// row, and 31 matches the drum shown when drum mode starts.
		/// </summary>
		private byte  lastdrum        =  31;
 
		/// <summary>
		/// X of the marker on the last clicked key, 0 before any click; colorlastkey is 1 when that
		/// key was black, so the marker can be erased in the key's own colour.
		/// </summary>
		internal static int   xlastkey      =  0;
		internal static int   colorlastkey  =  0;
		internal static int   RhythmOriginX   =  30;   //  x-Position WorkingEditor
		/// <summary>
		/// Grid lines start 4 pixels right of the editor's left edge.
		/// </summary>
		internal static int   GridOriginX    =     RhythmOriginX + 4;
		internal static int   RhythmOriginY     =  358;
		/// <summary>
		/// Width of the step area; clicks between prewo and widwo pixels from the editor's left
		/// edge toggle steps.
		/// </summary>
		internal static int   widwo   =  400;
		internal static int   RhythmGridHeight   =  176;   //  8 rows (linswo) of 22 pixels
		/// <summary>
		/// Width of one step column; with prewo 90, step co is drawn from x = 90 + (co + 1) * 14 +
		/// 1.
		/// </summary>
		internal static int   colpix  =   14;
		internal static int   prewo   =   90;   //  Preview-Width
		internal static int   colswo  =  128;   //  8 bars (Bars-Display maximum) of 16 Tics
		/// <summary>
		/// Height of one grid row, so a click 50 pixels below the editor top lands on row 50 / 22 =
		/// 2.
		/// </summary>
		internal static int   linheiwo =   22;
		internal static int   linswo  =    8;

		/// <summary>
		/// Column and row of the last click in the rhythm editor, recomputed on every click.
		/// </summary>
		internal static int   colwo   =    0;
		internal static int   linwo   =    0;

		internal static int   TickCounter     =    0;   // Current Replay-Tic
		internal static int   bpm     =  120;   // Beats per Minute
		internal static int   oldbpm  =  120;   // old Beats per Minute
		internal static int   TicksPerBeat     =   16;   // Tics per Beat

		/// <summary>
		/// Time the step clock last started, in DateTime ticks of 100 ns; mytimerreset sets it
		/// again.
		/// </summary>
		internal static long  StartTime     = 0L;
		/// <summary>
		/// Count of step periods already handled since StartTime; the next step fires only once the
		/// clock passes StartTime plus checks + 1 periods.
		/// </summary>
		internal static long  checks   = 0L;
		/// <summary>
		/// One cell per grid row and step. A value above 0 plays that row's drum when replay
		/// reaches the step; the editor writes only 0 and 1.
		/// </summary>
		internal static int[,] RhythmPattern     = new int [linswo,colswo];
		/// <summary>
		/// MIDI drum number for each grid row, 0 for an unused row; clicks on the steps of a row
		/// holding 0 are ignored.
		/// </summary>
		internal static int[] rychoi   = new int [linswo];
		private byte  skin     = 1;   // 0  bright  1  AirBalloon  2 Keyboard
		/// <summary>
		/// Size of the quick-name table, one slot per MIDI note number 0..127.
		/// </summary>
		internal static byte  maxdrumsounds = 128;
		/// <summary>
		/// Top-left of the beat marker label; the timer moves it at every beat.
		/// </summary>
		internal static Point BeatMarkPosition      =  new Point();

		/// <summary>
		/// Replay switch for the drum grid; stepping also needs Channel 9. The pause button toggles
		/// it and the Piano button clears it.
		/// </summary>
		internal bool   rytmreplaying    =   true;
		/// <summary>
		/// Group names. initInstNames replaces this array with 17 names split from its list, and
		/// index 0 is the drum group.
		/// </summary>
		private string  [] igroup        =  new string [20];
		/// <summary>
		/// Instrument names by group row and slot; initInstNames fills rows 0..15, so the group at
		/// box index ig uses row ig - 1.
		/// </summary>
		private string  [,] inst         =  new string [18,8];
		/// <summary>
		/// Drum name for each MIDI note number, split from a list whose leading empty entries make
		/// the index equal the note.
		/// </summary>
		private string [] rytinst        =  new string [maxdrumsounds];
		/// <summary>
		/// Short label for each drum note, empty where none is defined; drawn over the keyboard and
		/// in the grid's name column.
		/// </summary>
		private string [] rytquick       =  new string [maxdrumsounds];

		private Font myfont     =   new Font("Tahoma", 8);
		private Font myfont7    =   new Font("Tahoma", 7);
		private Font myfontkey  =   new Font("Verdana", 8);
		private SolidBrush   sbblack   =   new SolidBrush(Color.Black);
		private SolidBrush   sbivory   =   new SolidBrush(UiHelpers.color_input);
		private SolidBrush   sbcontrol =   new SolidBrush(UiHelpers.color_control);
		private SolidBrush   sbyellow  =   new SolidBrush(Color.Yellow);
		private SolidBrush   sbgray    =   new SolidBrush(Color.Gray);
		private SolidBrush   sborange  =   new SolidBrush(Color.Orange);
		private SolidBrush   sbred     =   new SolidBrush(Color.Red);
		private SolidBrush   sbgreen   =   new SolidBrush(Color.Green);
		private SolidBrush   sbpaper   =   new SolidBrush(UiHelpers.color_paper);
		private SolidBrush   sbback    =   new SolidBrush(UiHelpers.color_back);
		private Pen penblack      =   new Pen(Color.Blue, 1F); 
		private Pen penblue       =   new Pen(Color.Blue, 1F);
		private Pen penbluedot    =   new Pen(Color.Blue, 1F);
		private Pen penbluedash   =   new Pen(Color.Blue, 1F);
		private Pen penhigh       =   new Pen(UiHelpers.color_high, 2F);
		private Pen peninput      =   new Pen(UiHelpers.color_input, 2F); 
		private Pen penx          =   new Pen(Color.Yellow, 1F);

		private System.Windows.Forms.Timer   timer1;
		private Button    btnew;
		private Button    btload;
		private Button    btrun;
		private Button    btstop;
		private Button    btrewind;
		private Button    btsave;
		private Button    btinfo;
		private Button    btoff;
		private Button    btskin;
		private Button    btpi;
		private Button    btdrums;
		private Button    btimp;
		private Label     lbsong;
		private Label     lbkbzoom;
		private Label     lbspeed;
		private Label     lboctave;
		private Label     lbbars;
		private Label     lbgroup;
		private Label     lbinstrum;
		private Label     lbbeatmark;
		/// <summary>
		/// Shared box showing ProgramNumber; SpareTextBox, tb3 and tb4 sit in the same row, with
		/// tb3 showing the last played number and tb4 the running beat.
		/// </summary>
		internal static TextBox  ProgramTextBox;
		internal static TextBox  SpareTextBox;
		private TextBox   tb3;
		private TextBox   tb4;
		private TextBox   tbrytname;
		private TextBox   tbspeed;
		internal TrackBar trkbzoom;
		internal TrackBar trspeed;
		internal TrackBar troctave;
		internal TrackBar trbars;
		private ComboBox  cbgroup;
		private ComboBox  cbinstrum;


		/// <summary>
		/// Entry point; WinForms needs the single-threaded apartment for its dialogs and message
		/// loop.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
		Application.Run(new MainForm());
		}

		public  MainForm()
		{
			// The name tables must exist before InitializeComponents, because the group and
			// instrument boxes are filled from igroup and inst.
			initInstNames();
				
			InitializeComponents();
			// Selecting index 0 fires cbgroup_SIC, so the form opens in drum mode with the grid
			// showing.
			cbgroup.SelectedIndex = 0;
			this.Refresh();
			// rhythms are drawn..
			StartTime   =  DateTime.Now.Ticks;
			checks =  0;
		}

		/// <summary>
		/// Builds every control at fixed pixel positions derived from the keyboard rectangle.
		/// Several pairs share a spot, and cbgroup_SIC shows one of each pair per mode.
		/// </summary>
		private void InitializeComponents()
		{
			this.Name   = "MainForm";
			this.Text   = "Telmevan Compose 0.24";
			this.BackColor    = UiHelpers.color_back;
			this.Font   = new Font("Tahoma", 11);
			this.Size   = new System.Drawing.Size(widform, heiform);
			this.Click += new EventHandler(f1_Click);
			// Paint handlers run in the order added: background and keyboard first, then drum
			// labels on the keys, then the grid on top.
			this.Paint += new PaintEventHandler(f1_paint);
			this.Paint += new PaintEventHandler(drawrytNames);
			this.Paint += new PaintEventHandler(drawMyGrid);

			// The timer only polls the step clock every 10 ms; the step length itself comes from
			// bpm in timer1_jobx.
			timer1 = new System.Windows.Forms.Timer();
			timer1.Interval = 10;
			timer1.Enabled  =  true;
			timer1.Tick += new EventHandler(timer1_jobx);

			lbsong = new System.Windows.Forms.Label();
			lbsong.Name  =  "lbsong";
			lbsong.BackColor =     UiHelpers.color_paper;
			lbsong.Location  = new System.Drawing.Point(112, 29);
			lbsong.Size      = new System.Drawing.Size(  widpi/2-8, 24);
			lbsong.TabIndex = 5;
			lbsong.TextAlign =  ContentAlignment.MiddleCenter; 
			lbsong.Font =     new System.Drawing.Font("Tahoma",8);
			lbsong.Text =     "(Song)";
			this.Controls.Add(lbsong);

			lbbeatmark = new System.Windows.Forms.Label();
			lbbeatmark.Name =     "lbbeatmark";
			lbbeatmark.BackColor =     UiHelpers.color_back;
			lbbeatmark.ForeColor =     UiHelpers.color_high;
			lbbeatmark.Location =     BeatMarkPosition;
			lbbeatmark.Size =     new System.Drawing.Size (8, 8);
			lbbeatmark.TabIndex = 5;
			lbbeatmark.TextAlign =  ContentAlignment.MiddleCenter; 
			lbbeatmark.Font =      new System.Drawing.Font("Tahoma",8);
			lbbeatmark.Text =      "V";
			this.Controls.Add(lbbeatmark);

			ProgramTextBox    =  new System.Windows.Forms.TextBox();
			ProgramTextBox.Name            =  "tb1";
			ProgramTextBox.Font            =  new System.Drawing.Font("Tahoma", 8);
			ProgramTextBox.Text            =  "";
			ProgramTextBox.BackColor       =  UiHelpers.color_input;
			ProgramTextBox.Size            =  new System.Drawing.Size(24, 20);
			// ypi + heipi + 8 = 140, the row just below the keyboard where most controls sit.
			ProgramTextBox.Location        =  new System.Drawing.Point(595, ypi+heipi +8);
			ProgramTextBox.TabIndex        =  9;
			this.Controls.Add(ProgramTextBox);

			SpareTextBox    =  new System.Windows.Forms.TextBox();
			SpareTextBox.Name            =  "tb2";
			SpareTextBox.Font            =  new System.Drawing.Font("Tahoma", 8);
			SpareTextBox.Text            =  "";
			SpareTextBox.BackColor       =  UiHelpers.color_input;
			SpareTextBox.Size            =  new System.Drawing.Size(24, 20);
			SpareTextBox.Location        =  new System.Drawing.Point(630, ypi+heipi +8);
			SpareTextBox.TabIndex        =  10;
			this.Controls.Add(SpareTextBox);

			tb3    =  new System.Windows.Forms.TextBox();
			tb3.Name            =  "tb3";
			tb3.Font            =  new System.Drawing.Font("Tahoma", 8);
			tb3.Text            =  "";
			tb3.BackColor       =  UiHelpers.color_input;
			tb3.Size            =  new System.Drawing.Size(24, 20);
			tb3.Location        =  new System.Drawing.Point(665, ypi+heipi +8);
			tb3.TabIndex        =  10;
			this.Controls.Add(tb3);

			tb4    =  new System.Windows.Forms.TextBox();
			tb4.Name            =  "tb4";
			tb4.Font            =  new System.Drawing.Font("Tahoma", 8);
			tb4.Text            =  "";
			tb4.BackColor       =  UiHelpers.color_input;
			tb4.Size            =  new System.Drawing.Size(24, 20);
			tb4.Location        =  new System.Drawing.Point(700, ypi+heipi +8);
			tb4.TabIndex        =  10;
			this.Controls.Add(tb4);

			lbkbzoom = new System.Windows.Forms.Label();
			lbkbzoom.Name        =  "lbkbzoom";
			lbkbzoom.BackColor   =  UiHelpers.color_control;
			// lbkbzoom and lbspeed share this spot; drum mode hides the zoom controls.
			lbkbzoom.Location    =  new System.Drawing.Point(xpi+56+48, ypi+heipi +8);
			lbkbzoom.Size        =  new System.Drawing.Size(100, 16);
			lbkbzoom.TextAlign   =  ContentAlignment.MiddleCenter; 
			lbkbzoom.Font        =  new System.Drawing.Font("Tahoma",8);
			lbkbzoom.Text        =  "KeyboardZoom";
			this.Controls.Add(lbkbzoom);

			trkbzoom = new  TrackBar();
			trkbzoom.Name         =  "trkbzoom"; 
			trkbzoom.BackColor    =  Color.LightSteelBlue;
			// Value 3 matches the starting keypixpi of 16 in trkbzoom_Scroll's table.
			trkbzoom.Value        =  3;
			trkbzoom.Maximum      =  5;
			trkbzoom.AutoSize     =  false;
			trkbzoom.Location     =  new System.Drawing.Point(xpi+56+48, ypi+heipi +24);
			trkbzoom.Size         =  new System.Drawing.Size(100, 28);
			this.Controls.Add(trkbzoom);
			trkbzoom.Scroll +=  new EventHandler(trkbzoom_Scroll);

			lbspeed = new System.Windows.Forms.Label();
			lbspeed.Name  =       "lbspeed";
			lbspeed.BackColor =   UiHelpers.color_control;
			lbspeed.Location  =  new System.Drawing.Point(xpi+56+48, ypi+heipi +8);
			lbspeed.Size      =  new System.Drawing.Size(100, 24);
			lbspeed.TextAlign =   ContentAlignment.MiddleCenter; 
			lbspeed.Font =        new System.Drawing.Font("Tahoma",8);
			lbspeed.Text =        "Speed (Beats/Min)";
			this.Controls.Add(lbspeed);

			trspeed = new  TrackBar();
			trspeed.Name          =  "trspeed";
			trspeed.BackColor     =  Color.LightSteelBlue;
			trspeed.TickFrequency =  (int)(1);
			// Speed range 1..300 bpm; tbspeed_lf and the loader feed values into this bar, so they
			// must stay in that range.
			trspeed.Minimum       =  (int)(1);
			trspeed.Maximum       =  (int)(300);
			trspeed.Value         =  (int)(120);
			trspeed.AutoSize      =  false;
			trspeed.Location      =  new System.Drawing.Point(xpi+24+56+48, ypi+heipi +24);
			trspeed.Size          =  new System.Drawing.Size(76, 28);
			this.Controls.Add(trspeed);
			trspeed.Scroll +=   new EventHandler(trspeed_Scroll);

			tbspeed = new System.Windows.Forms.TextBox();
			tbspeed.Name  =       "tbspeed";
			tbspeed.Font  =        new System.Drawing.Font("Tahoma",8);
			tbspeed.Text  =        "120";
			tbspeed.BackColor  =   UiHelpers.color_input;
			tbspeed.Location  =   new System.Drawing.Point(xpi+56+48, ypi+heipi +32);
			tbspeed.Size  =       new System.Drawing.Size(24, 28);
			this.Controls.Add(tbspeed);
			// Gaining focus stores bpm as a fallback. Each key release filters the input, and
			// Enter moves focus away. Losing focus validates the text and applies it.
			this.tbspeed.Enter +=       new EventHandler(this.tbspeed_cr);
			this.tbspeed.KeyUp +=       new KeyEventHandler(this.tbspeed_okp);
			this.tbspeed.LostFocus +=   new EventHandler(this.tbspeed_lf);

			lboctave = new System.Windows.Forms.Label();
			lboctave.Name        =  "lboctave";
			lboctave.BackColor   =  UiHelpers.color_control;
			lboctave.Location    =  new System.Drawing.Point(xpi+108+56+48, ypi+heipi +8);
			lboctave.Size        =  new System.Drawing.Size(100, 16);
			lboctave.TextAlign   =  ContentAlignment.MiddleCenter; 
			lboctave.Font        =  new System.Drawing.Font("Tahoma",8);
			lboctave.Text        =  "Octave";
			this.Controls.Add(lboctave);

			troctave = new  TrackBar();
			troctave.Name         =  "troctave";
			troctave.BackColor    =  Color.LightSteelBlue;
			// Value 2 gives octpi 3, the starting octave, through the + 1 in troctave_Scroll.
			troctave.Value        =  2;
			troctave.Maximum      =  3;
			troctave.AutoSize     =  false;
			troctave.Location     =  new System.Drawing.Point(xpi+108+56+48, ypi+heipi +24);
			troctave.Size         =  new System.Drawing.Size(100, 28);
			this.Controls.Add(troctave);
			troctave.Scroll +=   new EventHandler(troctave_Scroll);

			// lbbars and trbars share the octave controls' spot; drum mode shows these and hides
			// the octave pair.
			lbbars = new System.Windows.Forms.Label();
			lbbars.Name =       "lbbars";
			lbbars.BackColor =  UiHelpers.color_control;
			lbbars.Location =   new System.Drawing.Point(xpi+108+56+48, ypi+heipi +8);
			lbbars.Size =       new System.Drawing.Size(100, 16);
			lbbars.TextAlign =  ContentAlignment.MiddleCenter; 
			lbbars.Font =       new System.Drawing.Font("Tahoma",8);
			lbbars.Text =       "Bars-Display";
			this.Controls.Add(lbbars);

			trbars = new  TrackBar();
			trbars.Name         =  "trbars";
			trbars.BackColor    =  Color.LightSteelBlue;
			// Value 3 becomes barsdisplay 4 through the + 1 in trbars_Scroll; the range 0..7 gives
			// 1..8 bars.
			trbars.Value        =  3;
			trbars.Text         =  "abc";
			trbars.Maximum      =  7;
			trbars.Minimum      =  0;
			trbars.AutoSize     =  false;
			trbars.Location     =  new System.Drawing.Point(xpi+108+56+48, ypi+heipi +24);
			trbars.Size         =  new System.Drawing.Size(100, 28);
			this.Controls.Add(trbars);
			trbars.Scroll +=   new EventHandler(trbars_Scroll);

			lbgroup = new System.Windows.Forms.Label();
			lbgroup.Name         =  "lbgroup";
			lbgroup.BackColor    =  UiHelpers.color_control;
			lbgroup.Location     =  new System.Drawing.Point(xpi+216+56+48, ypi+heipi +8);
			lbgroup.Size         =  new System.Drawing.Size(100, 24);
			lbgroup.TextAlign    =  ContentAlignment.MiddleCenter; 
			lbgroup.Font         =  new System.Drawing.Font("Tahoma",8);
			lbgroup.Text         =  "Group of Instr.";
			this.Controls.Add(lbgroup);

			cbgroup = new System.Windows.Forms.ComboBox();
			cbgroup.Name         =  "cbgroup";
			cbgroup.Font         =  new System.Drawing.Font("Tahoma", 8);
			cbgroup.BackColor    =  UiHelpers.color_input;
			cbgroup.Text         =  igroup[1];
			cbgroup.Location     =  new System.Drawing.Point(xpi+216+56+48, ypi+heipi +30);
			cbgroup.Size         =  new System.Drawing.Size(100, 24);
			cbgroup.MaxDropDownItems = 17;
			this.Controls.Add(cbgroup);
			// 17 items, one per group name, so SelectedIndex equals the igroup index and index 0
			// is drums.
			cbgroup.Items.AddRange(new object[] {igroup[0], igroup[1], igroup[2], igroup[3],
				                   igroup[4],   igroup[5],   igroup[6],   igroup[7],
								   igroup[8],   igroup[9],   igroup[10],   igroup[11],
								   igroup[12],   igroup[13],   igroup[14],   igroup[15],   igroup[16]});
			cbgroup.SelectedIndexChanged +=   new EventHandler(this.cbgroup_SIC);


			lbinstrum = new System.Windows.Forms.Label();
			lbinstrum.Name =       "lbinstrum";
			lbinstrum.BackColor =  UiHelpers.color_control;
			lbinstrum.Location =   new System.Drawing.Point(xpi+324+56+48, ypi+heipi +8);
			lbinstrum.Size =       new System.Drawing.Size(100, 24);
			lbinstrum.TextAlign =  ContentAlignment.MiddleCenter; 
			lbinstrum.Font =        new System.Drawing.Font("Tahoma",8);
			lbinstrum.Text =        "Instrument";
			this.Controls.Add(lbinstrum);

			// Holds the eight names of the chosen group; it shares its spot with tbrytname, which
			// takes its place in drum mode to show the drum name.
			cbinstrum = new System.Windows.Forms.ComboBox();
			cbinstrum.Name =  "cbinstrum";
			cbinstrum.BackColor =  UiHelpers.color_input;
			cbinstrum.Font =  new System.Drawing.Font("Tahoma", 8);
			cbinstrum.Text =  inst[0,0];
			cbinstrum.Size =  new System.Drawing.Size(100, 24);
			cbinstrum.Location =    new System.Drawing.Point(xpi+324+56+48, ypi+heipi +31);
			cbinstrum.MaxDropDownItems  = 9;
			this.Controls.Add(cbinstrum);
			cbinstrum.Items.AddRange(new object[] {inst[0,0],inst[0,1],inst[0,2],inst[0,3],
				                    inst[0,4],inst[0,5],inst[0,6],inst[0,7]});
			cbinstrum.SelectedItem  =  (int)(0);
			cbinstrum.SelectedIndexChanged +=   new EventHandler(this.cbinstrum_SIC);

			tbrytname  =  new System.Windows.Forms.TextBox();
			tbrytname.Name =  "tbrytname";
			tbrytname.Font =  new System.Drawing.Font("Tahoma", 8);
			tbrytname.Text =  "";
			tbrytname.BackColor =  UiHelpers.color_input;
			tbrytname.Size =  new System.Drawing.Size(100, 24);
			tbrytname.Location =  new System.Drawing.Point(xpi+324+56+48, ypi+heipi +31);
			tbrytname.TabIndex =  10;
			tbrytname.Visible  =  false;
			this.Controls.Add(tbrytname);


			//  ***    Buttons   ***
			btinfo = new System.Windows.Forms.Button();
			btinfo.Name =  "btinfo";
			btinfo.Font =  new System.Drawing.Font("Tahoma",7F);
			btinfo.BackColor =  Color.PowderBlue;
			btinfo.FlatStyle =  FlatStyle.System;
			btinfo.TabIndex = 0;
			btinfo.Text = "?";
			btinfo.Size = new System.Drawing.Size(48, 22);
			btinfo.Location = new System.Drawing.Point(10, 4);
			this.Controls.Add(btinfo);
			btinfo.Click +=   new EventHandler(this.btinfo_Click);


			// New, Load and Save are shown only in drum mode; cbgroup_SIC switches their
			// visibility.
			btnew = new System.Windows.Forms.Button();
			btnew.Name =  "btnew";
			btnew.Font =  new System.Drawing.Font("Tahoma",11);
			btnew.BackColor =  Color.PowderBlue;
			btnew.FlatStyle =  FlatStyle.System;
			btnew.TabIndex = 0;
			btnew.Text = "New";
			btnew.Size = new System.Drawing.Size(64, 22);
			btnew.Location = new System.Drawing.Point(112, 4);
			this.Controls.Add(btnew);
			btnew.Click +=   new EventHandler(this.btnew_Click);

			btload = new System.Windows.Forms.Button();
			btload.Name =  "btload";
			btload.Font =  new System.Drawing.Font("Tahoma",11);
			btload.BackColor =  Color.PowderBlue;
			btload.FlatStyle =  FlatStyle.System;
			btload.TabIndex = 1;
			btload.Text = "Load";
			btload.Size = new System.Drawing.Size(64, 22);
			btload.Location = new System.Drawing.Point(184, 4);
			this.Controls.Add(btload);
			btload.Click +=   new EventHandler(this.btload_Click);

			btsave = new System.Windows.Forms.Button();
			btsave.Name =  "btsave";
			btsave.Font =  new System.Drawing.Font("Tahoma",11);
			btsave.FlatStyle =  FlatStyle.System;
			btsave.TabIndex = 8;
			btsave.Text = "Save";
			btsave.Size = new System.Drawing.Size(64, 22);
			btsave.Location = new System.Drawing.Point(256, 4);
			this.Controls.Add(btsave);
			btsave.Click +=   new EventHandler(this.btsave_Click);

			btrun = new System.Windows.Forms.Button();
			btrun.Name =  "btrun";
			btrun.Font =  new System.Drawing.Font("Tahoma",11);
			btrun.BackColor =  UiHelpers.color_control;
			btrun.FlatStyle =  FlatStyle.System;
			btrun.TabIndex = 2;
			btrun.Text = ">";
			btrun.Size = new System.Drawing.Size(32, 22);
			btrun.Location = new System.Drawing.Point(378, 4);
			this.Controls.Add(btrun);
			btrun.Click +=   new EventHandler(this.btrun_Click);

			btstop = new System.Windows.Forms.Button();
			btstop.Name =  "btstop";
			btstop.Font =  new System.Drawing.Font("Tahoma",11);
			btstop.BackColor =  UiHelpers.color_control;
			btstop.FlatStyle =  FlatStyle.System;
			btstop.TabIndex = 3;
			btstop.Text = "||";
			btstop.Size = new System.Drawing.Size(32, 22);
			btstop.Location = new System.Drawing.Point(418, 4);
			this.Controls.Add(btstop);
			btstop.Click +=   new EventHandler(this.btstop_Click);

			btrewind = new System.Windows.Forms.Button();
			btrewind.Name =  "btrewind";
			btrewind.BackColor =  UiHelpers.color_control;
			btrewind.FlatStyle =  FlatStyle.System;
			btrewind.TabIndex = 4;
			btrewind.Text = "|<";
			btrewind.Size = new System.Drawing.Size(32, 22);
			btrewind.Location = new System.Drawing.Point(458, 4);
			this.Controls.Add(btrewind);
			btrewind.Click +=   new EventHandler(this.btrewind_Click);

			// Kept hidden; f1_Click's hit test on the painted sound-off image sends the same note
			// 0.
			btoff = new System.Windows.Forms.Button();
			btoff.Name =  "btoff";
			btoff.Font =  new System.Drawing.Font("Tahoma", 8);
			btoff.BackColor =  Color.PowderBlue;
			btoff.FlatStyle =  FlatStyle.System;
			btoff.TabIndex = 0;
			btoff.Text = "off";
			btoff.Size = new System.Drawing.Size(40, 22);
			btoff.Location = new System.Drawing.Point(xpi+widpi-40, ypi+heipi +8+40);
			this.Controls.Add(btoff);
			btoff.Visible =  false;
			btoff.Click +=   new EventHandler(this.btoff_Click);

			btskin = new System.Windows.Forms.Button();
			btskin.Name =  "btskin";
			btskin.Font =  new System.Drawing.Font("Tahoma", 8);
			btskin.BackColor =  Color.PowderBlue;
			btskin.FlatStyle =  FlatStyle.System;
			btskin.TabIndex = 0;
			btskin.Text = "Skin>";
			btskin.Size = new System.Drawing.Size(40, 22);
			btskin.Location = new System.Drawing.Point(xpi+widpi-40, 4);
			this.Controls.Add(btskin);
			btskin.Click +=   new EventHandler(this.btskin_Click);


			btpi = new System.Windows.Forms.Button();
			btpi.Name =  "btpi";
			btpi.Font =  new System.Drawing.Font("Tahoma", 8);
			btpi.BackColor =  Color.PowderBlue;
			btpi.FlatStyle =  FlatStyle.System;
			btpi.TabIndex = 0;
			btpi.Text = "Piano";
			btpi.Size = new System.Drawing.Size(48, 22);
			btpi.Location = new System.Drawing.Point(10, ypi+heipi +8+24);
			this.Controls.Add(btpi);
			btpi.Click +=   new EventHandler(this.btpi_Click);


			btdrums = new System.Windows.Forms.Button();
			btdrums.Name =  "btdrums";
			btdrums.Font =  new System.Drawing.Font("Tahoma", 8);
			btdrums.BackColor =  Color.PowderBlue;
			btdrums.FlatStyle =  FlatStyle.System;
			btdrums.TabIndex = 0;
			btdrums.Text = "Drums";
			btdrums.Size = new System.Drawing.Size(48, 22);
			btdrums.Location = new System.Drawing.Point(10, ypi+heipi +8);
			this.Controls.Add(btdrums);
			btdrums.Click +=   new EventHandler(this.btdrums_Click);

			btimp = new System.Windows.Forms.Button();
			btimp.Name =  "btimp";
			btimp.Font =  new System.Drawing.Font("Tahoma", 8);
			btimp.BackColor =  Color.PowderBlue;
			btimp.FlatStyle =  FlatStyle.System;
			btimp.TabIndex = 0;
			btimp.Text = "imp";
			btimp.Size = new System.Drawing.Size(48, 24);
			btimp.Location = new System.Drawing.Point(10, 30);
			this.Controls.Add(btimp);
			btimp.Click +=   new EventHandler(this.btimp_Click);

		}


		/// <summary>
		/// Runs every 10 ms and checks whether a step period has passed since the last handled
		/// step; if so, it handles at most one step.
		/// </summary>
		private void timer1_jobx(Object sender, EventArgs e)
		{
			long nut = System.DateTime.Now.Ticks;  // Current Time

			// The division is done in integers before the float cast. At 120 bpm: 10000000 / 16 =
			// 625000, / 120 = 5208, * 60 = 312480 ticks. That is about 31.2 ms per step, or 0.5 s
			// per 16-step beat.
			float fchzeit = (float)(10000000 / TicksPerBeat / bpm * 60) ;
			// A step fires when the elapsed time minus checks periods exceeds one period. Each
			// call handles one step at most, so a late timer pushes steps to later calls, one per
			// call, instead of dropping them.
			long thzeit = (long) System.Convert.ToInt64(fchzeit) ;  // Time  per Tic
			int tic16;  // Max Tics

			// calling Midi-Event Output
			if ((nut - StartTime - checks * thzeit) > thzeit) 
			{
				// Wrap point of the loop: bars times TicksPerBeat, so 4 bars give 64 steps.
				// RhythmPattern has colswo (128) columns, enough for the 8 bars at most.
				tic16 = (int) (barsdisplay * TicksPerBeat);

				// Only drum mode with replay on advances TickCounter; checks still counts in other
				// states, so the clock keeps pace while paused.
				if (Channel == 9 && rytmreplaying)
				{
					if (TickCounter % TicksPerBeat == TicksPerBeat / 2)  tb4.Text = "+"; // offbeat-Marker
					if (TickCounter % TicksPerBeat == 0)  // onbeat-Marker
					{
						tb4.Text =  (TickCounter / TicksPerBeat + 1).ToString();  // show Beats running
						// The marker follows the step's column; at TickCounter 16 it sits at x =
						// 90 + 14 + 16 * 14 = 328.
						BeatMarkPosition.X     = prewo + colpix + TickCounter * colpix;
						BeatMarkPosition.Y     = RhythmOriginY -20;
						lbbeatmark.Location =  BeatMarkPosition;   // bounce Beatmark
					}
					// Every row is checked at the current step, so several drums can sound
					// together.
					for (int li=0; li<linswo; li++)
					{
						int tyt   =  RhythmPattern[li,TickCounter];
						 // Rythm-Events
						if (tyt > 0 && rytmreplaying) 
							{
								midionline.play1tone((byte)rychoi[li]);
							}
					}
					
					TickCounter = TickCounter + 1; // pointer to next tic
					// Wrapping on equality needs TickCounter below tic16; trbars_Scroll resets it
					// to 0 whenever the bar count changes.
					if (TickCounter == tic16) TickCounter = 0; // tic-runner : back to BeginOfTheBar
				}
				// Counting the period only inside the elapsed check ties checks to wall time.
				checks = checks + 1; // last time 
			}
		} // tickbeat



		/// <summary>
		/// Acts only in drum mode; initInstNames also restores the default drum of each row and
		/// clears the pattern again.
		/// </summary>
		private void btnew_Click(object sender, EventArgs e)
		{
			if (Channel == 9)
			{
				System.Array.Clear(RhythmPattern, 0, RhythmPattern.Length);
				mytimerreset();
				rytmreplaying =  true;
				initInstNames();
				this.Refresh();
			}
		}

		/// <summary>
		/// Writes the bar count, then bpm, then one line per grid row. Each line is the row's drum
		/// number followed by ",  column,value" for every set cell, e.g. "36,  0,1,  16,1". An
		/// empty row gives just the drum number.
		/// </summary>
		private void btsave_Click(object sender, EventArgs e)
		{
			string outsong = UiHelpers.savefileselect("Rhytmpattern | *.ryt; ");
			if (outsong.Length > 0)
			{
			// FileMode.Create replaces an existing file of that name.
			FileStream strout = new FileStream(outsong, FileMode.Create);
			StreamWriter douta =  new StreamWriter(strout);
			string outline = "";
			byte rytb =  0;
			byte rychoib;

			douta.WriteLine(barsdisplay);
			douta.WriteLine(bpm);
			
			for(int li=0; li < linswo; li++)
			{
				rychoib =  (byte)rychoi[li];
				outline =  rychoib.ToString();
				for(int ci=0; ci < colswo; ci++)
				{
					rytb =  (byte)RhythmPattern[li,ci];
					if (rytb  > 0) 
						outline =  outline + ",  " + ci + "," + rytb;
				}
				douta.WriteLine(outline);
			}

			//close the output stream
			douta.Close();   
			strout.Close();
			}
		}

		/// <summary>
		/// Reads the format that btsave_Click writes. The row drums and the grid are cleared first,
		/// so rows the file lacks stay empty.
		/// </summary>
		private void btload_Click(object sender, EventArgs e)
		{
				string runfile = UiHelpers.fileselect("Rhytmpattern | *.ryt; ");
			 if (runfile.Length > 0) 
			 {
					lbsong.Text =  runfile;
					for(int li=0; li < linswo; li++) rychoi[li] =  0;
				 	for(int lc=0; lc < linswo; lc++)
						{
						for(int c=0; c < colswo; c++) RhythmPattern[lc,c] = 0;
						}

					FileStream thefile = new FileStream(runfile, FileMode.Open);
       				StreamReader rytin =  new StreamReader(thefile);
					// A line that does not parse or fit throws out of the handler; finally still
					// closes the file.
					try
					{
					string rytrow =  "";
					rytrow=  rytin.ReadLine();
					// byte.Parse throws on a non-numeric or out-of-range first line.
					barsdisplay  =  byte.Parse(rytrow);
					// The bar's value is one less than the bar count; a count outside 1..8 makes
					// this assignment throw.
					trbars.Value =  barsdisplay - 1;
					rytrow=  rytin.ReadLine();
					// trspeed.Value below accepts only 1..300, so a bpm outside that range throws
					// there; setting Value raises no Scroll, hence the explicit mytimerreset.
					bpm = int.Parse(rytrow);
					trspeed.Select() ;
					oldbpm  =  bpm;
					tbspeed.Text =  bpm.ToString();
					trspeed.Value =  bpm;
					mytimerreset();  
					
					byte l=0;
					byte cranke=0;
					byte co=0;
					byte lyt=0;
					byte cyt=0;

					while((rytrow=rytin.ReadLine())!=null)
					{
						char[] cutt  =  {','};
						// Splitting on commas leaves leading spaces in the parts, which byte.Parse
						// accepts.
						string[] parts =  rytrow.Split(cutt);
						int p =  0;
						foreach(string part in parts)
						{
							cranke = (byte)byte.Parse(part);
							// Part 0 is the row's drum number; after it, each odd part is a column
							// and the next part is that cell's value. "36,  0,1,  16,1" gives drum
							// 36 with cells 0 and 16 set to 1.
							if (p == 0)
							{
								lyt =  cranke;  
								rychoi[l] = lyt;  
							}
							else
							{
								// C O L
								if((p-1) % 2 == 0)  co =  cranke;
								//  R Y T M E N
								if((p-1) % 2 == 1)  
								{
									cyt =  cranke;
									// A column of 128 or more from the file indexes past the grid.
									RhythmPattern[l,co] = cyt;	
								}
							}
							p++;
						}
						// Each data line fills the next row, so line n after the two header lines
						// lands in row n - 1.
						l++;
					}
					}
					finally
					{
					rytin.Close();  
					thefile.Close();  
					}
					// Repaints the grid and names from the loaded data.
					this.Refresh();
			    }  // if file selected
		}  // load



		/// <summary>
		/// Shows a fixed about text in a message box.
		/// </summary>
		private void btinfo_Click(object sender, EventArgs e)
		{
			MessageBox.Show("\nI wrote this simple Midi-Drum-Sequencer as my first exercise after 4 weeks study of C#.Net." +
			" \nTherefore I used SharpDevelop-Editor 0.92 (Thanks to the smart developer Tom Fischer, Germany). " +
			"\n\nWhat you can do with it: " +
			"\n\n    [Drums]  Select instruments of the drumkit and enter drumbeats for max. 8 beats. Save / Load - and nothing else. " +
			"\n\n    [Piano]   Switch to other Instruments (piano, flute, trumpet...) of your soundcard. A sequencer is missing. " +
			"\n\n    [imp]      Just load some music-file to play - and nothing else. Displaying its Midi-Events has to be coded soon. " +
			"\n\nFor the next step I will extend the Drum-sequencer to an arpeggio-workbench for accord-accompaignements; " +
			"\nFinally I try to write a program for composing music: alterate, calculate and randomize patterns, using musical rules. " +
			"\n\nThank you for using Toub.Sound.Midi of Mark Ellis mellis@mail.example and Interop.QuartzTypeLib.dll °Microsoft. " +
			"\nThe crazy coloured background and the piano-keyboard is painted by me. The other elements are copied for free. " +
			"\n\n                             Lindenbruck (Germany), Dec. 30, 2002   +++ pbrandt@mail.example ",
			 "TelmevanCompose 0.24 (c) Peter Brandt  2002");
		}

		/// <summary>
		/// Resumes the last imported file through midireplay when one was chosen, and in drum mode
		/// also resumes the grid.
		/// </summary>
		private void btrun_Click(object sender, EventArgs e)
		{
			if (midireplay.lastmidnam.Length > 0) midireplay.playmid (midireplay.lastmidnam, Midmod.run);
			if (Channel == 9) rytmreplaying =  true;
		}

		/// <summary>
		/// In drum mode this toggles pause and keeps the step position, so pressing it again
		/// carries on where it stopped.
		/// </summary>
		private void btstop_Click(object sender, EventArgs e)
		{
			if (midireplay.lastmidnam.Length > 0) midireplay.playmid (midireplay.lastmidnam, Midmod.stop);
			if (Channel == 9)
			{
				if (!rytmreplaying) rytmreplaying =  true;
				else rytmreplaying =  false;
			}
		}

		/// <summary>
		/// In drum mode mytimerreset returns the grid to step 0 and restarts its clock.
		/// </summary>
		private void btrewind_Click(object sender, EventArgs e)
		{
			if (midireplay.lastmidnam.Length > 0) midireplay.playmid (midireplay.lastmidnam, Midmod.rewind);
			if (Channel == 9)
			{
				mytimerreset();
				rytmreplaying =  true;
			}
		}

		/// <summary>
		/// Sends note 0 to play1tone, as a click on the sound-off image does.
		/// </summary>
		private void btoff_Click(object sender, EventArgs e)
		{
			midionline.play1tone((byte)0);
		}

		/// <summary>
		/// Cycles the skin 0, 1, 2, 0; f1_paint picks the background from it.
		/// </summary>
		private void btskin_Click(object sender, EventArgs e)
		{
			if (skin == 2) skin = 0; else skin++;
			this.Refresh();
		}

		private void btpi_Click(object sender, EventArgs e)
		{
			rytmreplaying =  false;
			midionline.play1tone((byte)0);
			if (Channel == 9)
			 {
				 // Leaving drums restores the program stored by btdrums_Click; outside drum mode
				 // the first piano program is taken.
				 Channel =  0;
				 ProgramNumber = (byte)lastpgmbeforedrums;
			 }
			 else ProgramNumber = (byte)0;
			// Setting the group box fires cbgroup_SIC and setting the instrument box fires
			// cbinstrum_SIC, and each overwrites ProgramNumber. So the wanted program is kept in
			// pg1 and written back last.
			byte pg1  =  ProgramNumber;
			// Program 58 gives group 1 + 58 / 8 = 8 and instrument slot 58 % 8 = 2.
			cbgroup.SelectedIndex =  (byte)(1+ProgramNumber/8);
			cbinstrum.SelectedIndex =  (byte)(pg1%8); 
			this.Refresh();
			ProgramNumber =  pg1;
		}

		/// <summary>
		/// Stores the current program, then selecting group 0 lets cbgroup_SIC switch to drum mode;
		/// if group 0 is already selected, no change event fires.
		/// </summary>
		private void btdrums_Click(object sender, EventArgs e)
		{
			rytmreplaying =  true;
			lastpgmbeforedrums  =  ProgramNumber;
			cbgroup.SelectedIndex =  (byte)(0);
			this.Refresh();
		}

		/// <summary>
		/// The label shows the chosen path, empty after a cancel; only a chosen file is passed to
		/// midireplay.
		/// </summary>
		private void btimp_Click(object sender, EventArgs e)
		{
				string runfile = UiHelpers.fileselect("Audio | *.mid; *.mp3; *.wav; |All Files | *.*");
				lbsong.Text =  runfile;
				if (runfile.Length > 0)  
					{
						midireplay.playmid(runfile,Midmod.run);
					}
		}

		/// <summary>
		/// Maps slider values 0..5 to key widths of 6 to 28 pixels. octpi is first restored from
		/// oldoctpi, so leaving the smallest zoom returns to the chosen octave.
		/// </summary>
		private void trkbzoom_Scroll(object sender, EventArgs e)
		{
		int i = (int)trkbzoom.Value ;

				troctave.Visible = true;
				octpi = oldoctpi;
				switch (i)
				{
				// 6-pixel keys give 768 / 6 = 128 keys, every MIDI note from 0, so the octave
				// offset is forced to 0 and its slider hidden.
				case 0:
					keypixpi =  6;
					oldoctpi =  octpi;
					octpi    =  0;
					troctave.Visible  =  false;
					break;
				case 1:
					keypixpi =  10;
					break;
				case 2:
					keypixpi =  12;
					break;
				case 3:
					keypixpi =  16;
					break;
				case 4:
					keypixpi =  20;
					break;
				case 5:
					keypixpi =  28;
					break;
				default:
					keypixpi  =  36;
					break;
				}  // mode

			this.Refresh();
		}

  		private void trspeed_Scroll(Object sender, EventArgs e) // Changing elapsed time value
		{
			bpm =  (int)trspeed.Value;
			tbspeed.Text =  bpm.ToString();
			// Restarting the clock stops the old count of periods being measured against the new
			// period length.
			mytimerreset();
		}

  		/// <summary>
  		/// Runs when the box gains focus; the bpm kept here is restored if the entry is rejected.
  		/// </summary>
  		public void tbspeed_cr(Object sender, EventArgs e)
		{
			oldbpm =  bpm;
		}

  		/// <summary>
  		/// A key that UiHelpers.isNaturalEntering rejects wipes the whole text. Enter moves focus
  		/// to the speed bar, which triggers the lost-focus check.
  		/// </summary>
  		public void tbspeed_okp(Object sender, KeyEventArgs e)
		{
			String mkey =  e.KeyCode.ToString();
			if (!UiHelpers.isNaturalEntering(mkey))  tbspeed.Text =  "";
			if (e.KeyCode == Keys.Enter)    trspeed.Select() ;
		}

  		/// <summary>
  		/// Empty text is replaced by oldbpm before parsing.
  		/// </summary>
  		public void tbspeed_lf(Object sender, EventArgs e)
		{
			if (tbspeed.Text.Length <  1)  tbspeed.Text =  oldbpm.ToString();
			// Text that is not a whole number in int range gives 0, which falls back to oldbpm.
			int newbpm;  int.TryParse( tbspeed.Text, out newbpm);   
			// "150" is applied to bpm and the bar and restarts the clock; "350" puts oldbpm back.
			if (newbpm >= trspeed.Minimum && newbpm <= trspeed.Maximum)
			{
				bpm =  (int)newbpm;
				trspeed.Value =  bpm;
				mytimerreset();
			}
			else tbspeed.Text =  oldbpm.ToString();
		}

		/// <summary>
		/// Slider values 0..3 give octave offsets 1..4, so the leftmost key is note 12..48.
		/// </summary>
		private void troctave_Scroll(object sender, EventArgs e)
		{
			octpi =  (int)(troctave.Value + 1) ;   
			// trkbzoom_Scroll restores the octave from oldoctpi.
			oldoctpi =  octpi;
		}

		/// <summary>
		/// Bar counts 1..8 give loops of 16..128 steps, within colswo; the reset keeps TickCounter
		/// below the new wrap point.
		/// </summary>
		private void trbars_Scroll(object sender, EventArgs e)
		{
			barsdisplay =  (byte)(trbars.Value + 1) ;   
			mytimerreset();
			this.Refresh();
		}

		/// <summary>
		/// Switches mode: index 0 is drums, and any other index picks a melodic group.
		/// </summary>
		private void cbgroup_SIC(object sender,  EventArgs e)
		{
			int ig = cbgroup.SelectedIndex ;
			int ii;

			cbinstrum.Items.Clear();
			if (ig > 0)
			{
				// Group index ig uses inst row ig - 1 and programs (ig - 1) * 8 to (ig - 1) * 8 +
				// 7; index 8 gives row 7 and program 56.
				ii = ig -1 ;
				cbinstrum.Items.AddRange(new object[] { inst[ii,0], inst[ii,1], inst[ii,2], inst[ii,3],
												  inst[ii,4], inst[ii,5], inst[ii,6], inst[ii,7]});

				// The change from the cleared box's -1 to 0 fires cbinstrum_SIC, which sets the
				// same first program of the group.
				cbinstrum.SelectedIndex  =  (byte)0;
				ProgramNumber  = (byte)((ig -1) * 8);
				ProgramTextBox.Text  =  ProgramNumber.ToString();
				octpi  =  lastinstoctpi;
				keypixpi = lastinstkeypixpi;

				Channel = 0;
				cbinstrum.Visible = true;
				lbkbzoom.Visible  =  true;
				trkbzoom.Visible  =  true;
				lboctave.Visible  =  true;
				troctave.Visible  =  true;

				lbbars.Visible  =  false;
				trbars.Visible  =  false;
				tbrytname.Visible  =  false;
				btnew.Visible  =   false;
				btload.Visible  =  false;
				btsave.Visible =  false;
				this.Refresh();
			} // ig > 0
			else
			{ 
				// Sends note 0, then saves the zoom and octave so a later melodic group restores
				// them.
				midionline.play1tone((byte)0);
				Channel  = (byte)9;
				lastinstoctpi  =  octpi;
				lastinstkeypixpi = keypixpi;

				// With octave 0 and 13-pixel keys, 768 / 13 = 59 keys; f1_Click adds 27, so the
				// keys reach drums 27..86.
				octpi  =  0;
				keypixpi = 13;
				lbkbzoom.Visible  =  false;
				trkbzoom.Visible  =  false;
				lboctave.Visible  =  false;
				troctave.Visible  =  false;

				tbrytname.Visible  =  true;
				lbbars.Visible  =  true;
				trbars.Visible  =  true;
				// Drum 31 is preselected and shown in tb3 and tbrytname, matching lastdrum's
				// starting value.
				lastdrum = 31;
				tb3.Text =  "31";
				tbrytname.Text =  rytinst[31];
				
				cbinstrum.Visible = false;
				btnew.Visible  =  true;
				btload.Visible  =  true;
				btsave.Visible =  true;
				this.Refresh();
			} // ig <= 0
		}


		/// <summary>
		/// A missing group index is treated as the piano group. Group 2 with slot 3 gives program
		/// (2 - 1) * 8 + 3 = 11.
		/// </summary>
		private void cbinstrum_SIC(object sender,  EventArgs e)
		{
			int ig = cbgroup.SelectedIndex ;
			if (ig < 0) ig =  1; // Piano
			int ii = cbinstrum.SelectedIndex ; 
			ProgramNumber  =  (byte)((ig-1) * 8 + ii);   
			ProgramTextBox.Text  =  ProgramNumber.ToString();
		}

		/// <summary>
		/// Handles every click on the form surface by hit-testing three areas with the drawing
		/// geometry: the keyboard, the rhythm editor and the sound-off image.
		/// </summary>
		private void f1_Click(System.Object sender, System.EventArgs e)
		{
			
			// The mouse position in the client area, whatever the size of the window frame.
			Point mouse = this.PointToClient(System.Windows.Forms.Control.MousePosition);
			int mx = mouse.X;
			int my = mouse.Y;

			// for {KEYBOARD}
			int xpirel =  mx - xpi;
			int ypirel =  my - ypi;

			// The keyboard test includes both edges of the rectangle.
			if (xpirel >= 0  & xpirel <= widpi  & ypirel >= 0  & ypirel <= heipi) 
			{
				//   Window gives back NaturalKey from C0..D7
				int blackkey  =  0;
				// With keypixpi 16 and octpi 3, a click 50 pixels right of the keyboard edge gives
				// 50 / 16 = 3, plus 36, so note 39, a black key (39 % 12 = 3).
				int ponkeynr  =  (int)((xpirel / keypixpi) + octpi * 12 );
				int oc12      =  ponkeynr % 12;
				// Black Keys no. 1 3 6 8 10
				if (oc12 == 1 || oc12 == 3 || oc12 == 6 || oc12 == 8 || oc12 == 10) 
				{
					blackkey =  1; 
					// Clicking partial blacks
					if (ypirel > heipi /5 * 4) {
						blackkey =  0; 
						if (xpirel % keypixpi <  keypixpi/2) ponkeynr--; else ponkeynr++;
					}
				}
				// Black Generator  from 1..17
				keynr =  ponkeynr - octpi * 12;

				// Drawing the Sounds like the Replay-Track
				if (Channel == 9) 
				{
					// Octave is 0 in drum mode, so the leftmost key is drum 27; drawrytNames
					// places its labels with the same offset.
					ponkeynr =  ponkeynr + 24 + 3;     // GM-Percussion C1..d#1 = 24;   C3..d#3 = 27;
					tbrytname.Text =  rytinst[ponkeynr];     // midiinst =  substrings
				}
				else tbrytname.Text =  "";

				// The played number becomes lastdrum in either mode, ready for assignment to a
				// grid row.
				midionline.play1tone((byte)ponkeynr);
				lastdrum =  (byte)ponkeynr;
				tb3.Text =  ponkeynr.ToString();
				// The marker is centred on the key: keynr 2 with 16-pixel keys gives x = 8 + 32 +
				// 8 - 5 = 43, and y sits three fifths down the keyboard.
				drawnowkey(xpi + keynr * keypixpi + keypixpi / 2 -5, ypi + heipi /5 * 3, blackkey);
			}

			// for {RYTHM EDITOR}
			int xworel =  mx - RhythmOriginX;
			int yworel =  my - RhythmOriginY;
			bool foundlin;
			int li;

			// The name column covers xworel 1..89. The clicked row takes lastdrum, unless any row
			// already holds that drum.
			if (xworel > 0 && xworel < prewo && yworel > 0 && yworel < RhythmGridHeight) 
			{  	
				colwo =  (int)xworel / colpix;
				linwo =  (int)yworel / linheiwo;
				foundlin =  false;
				// check for duplicates
				for (li=0; li < linswo; li++) if (rychoi[li] == lastdrum) foundlin =  true; 
				if (!foundlin) drawrytlin(linwo); else MessageBox.Show("this rytm-sound is already set!", "Telmevan");
			}
			// Toggle-Rythms
			if (xworel > prewo && xworel < widwo  &&  yworel > 0 && yworel < RhythmGridHeight) 
			{  	
				// An editor offset of (120, 42) gives column (120 - 90) / 14 = 2 and row 42 / 22 =
				// 1.
				colwo =  (int)(xworel -prewo) / colpix;
				linwo =  (int)yworel / linheiwo;
				if (rychoi[linwo] != 0) drawryttag(linwo, colwo);
			}

			// The same 32-pixel square that f1_paint fills with the sound-off image.
			if  (
				mx >=  xpi+widpi-40   &   mx <= xpi+widpi-40+32 &&
				my >=  ypi+heipi +8   &   my <=  ypi+heipi +8 +32 )
				{
					midionline.play1tone((byte)0);
				}

		}   // Click


		/// <summary>
		/// Sets the row's drum and draws its label at once with CreateGraphics; later paints redraw
		/// the label from rychoi in drawMyGrid.
		/// </summary>
		internal  void drawrytlin(int li)
		{
		Graphics g = this.CreateGraphics();

			rychoi[li] =  lastdrum;  // Drum

			string bt  =  rytquick[lastdrum];   // Quick-Name
			// A drum without a quick name shows its number, e.g. "38".
			if (bt.Length == 0) bt = lastdrum.ToString();

			// clear Line
			g.FillRectangle(sbpaper, new Rectangle(RhythmOriginX, RhythmOriginY  + li*linheiwo +2, prewo, linheiwo-2));
			//Draw Drum-Name
			g.DrawString(bt, myfont, sbblack, RhythmOriginX-1, RhythmOriginY  + li*linheiwo +2);
			g.Dispose();
		}

		/// <summary>
		/// Toggles one cell, draws or erases its dot, and sounds the row's drum when set or note 29
		/// when cleared.
		/// </summary>
		internal  void drawryttag(int li, int co)
		{
		Graphics g = this.CreateGraphics();

			// Row 2, column 3 puts the dot at x = 90 + 4 * 14 + 1 = 147 and y = 358 + 44 + 4 =
			// 406, where drawMyGrid also draws set cells.
			Rectangle wobody   =  new Rectangle(  prewo +(co+1) * colpix+1, RhythmOriginY  + li*linheiwo +4, 6,8);

			if (RhythmPattern[li,co] == 0)  
			{ 
				RhythmPattern[li,co] = 1; 
				g.FillEllipse(sbred, wobody); 
				midionline.play1tone((byte)rychoi[li]);
			}	// 6+8
			else 
			{
				RhythmPattern[li,co] = 0;
				g.FillEllipse(sbpaper, wobody); 
				midionline.play1tone((byte)29);
			}
			g.Dispose();
		}


		/// <summary>
		/// Erases the previous marker by redrawing it in its key's own colour, then draws the new
		/// one in the contrasting colour; the first call has xlastkey 0 and erases nothing.
		/// </summary>
		internal void drawnowkey(int x7, int y7, int blackkey)
		{
		Graphics g  =  this.CreateGraphics();

			SolidBrush bru1 = sbback;
			// clear former Button-Symbol
			if (xlastkey > 0)
			{
				if (colorlastkey == 0) bru1 =  sbivory;
				else bru1 =  	sbblack; 

				g.DrawString("o", myfontkey, bru1, xlastkey ,y7);
			}

			// Draw active Key
			xlastkey = x7;
			colorlastkey = blackkey;
			if (blackkey == 0) bru1 =  sbblack;
			else  bru1 =  sbivory;

			g.DrawString("o", myfontkey, bru1, x7 ,y7);
			g.Dispose();
		}

		internal void f1_paint(Object sender, PaintEventArgs e)
		{
		Graphics gpi =   e.Graphics;
		int b  =  keypixpi;
		// Number of whole keys that fit, e.g. 768 / 16 = 48; keys are drawn from index 0 at the
		// left edge.
		int k  =  (int)(widpi/b);
		int c;

			// Both images are loaded on every paint whatever the skin, from the program's own
			// folder; a missing file throws.
			Image airloop  =  new Bitmap(Path.Combine(progdir, "airloop13.jpg"));
			Image backgrou =  new Bitmap(Path.Combine(progdir, "back01.jpg"));

		    // Skin 0 draws no image, so the form's back colour shows.
		    if (skin == 1)
			{
			gpi.DrawImage(airloop, this.ClientRectangle);
			}

		    if (skin == 2)
			{	
			gpi.DrawImage(backgrou, this.ClientRectangle);
			}
			airloop.Dispose();
			backgrou.Dispose();

			//Button Turn off Sounds
			Image imaoff = new Bitmap(Path.Combine(progdir, "soundoff.bmp"));
			// The square behind the sound-off image; f1_Click tests the same 32-pixel area.
			Rectangle roff = new Rectangle(xpi+widpi-42, ypi+heipi + 6, 36, 36);
			gpi.FillRectangle(sbcontrol, roff);
			Rectangle rect = new Rectangle(xpi+widpi-40 , ypi+heipi + 8, 32, 32);
			gpi.DrawImage(imaoff, rect);
			imaoff.Dispose();

			// Button Change Skins
			Rectangle rect1 = new Rectangle(  4, 2, 60, ypi+heipi +64 -10);
			gpi.FillRectangle(sbgreen, rect1);

			// Keyboard
			Rectangle rectAll = new Rectangle( xpi, ypi, widpi, heipi);
			gpi.DrawRectangle(penblack, rectAll);
			Rectangle rectKey = new Rectangle( xpi, ypi, widpi, heipi);
			gpi.FillRectangle(sbgray, rectKey);

			// White keys are positions 0, 2, 4, 5, 7, 9 and 11 within each group of 12. octpi
			// shifts notes by whole octaves, so this pattern matches the notes f1_Click computes.
			for (c =  0; c < k; c++)
			{
				switch  ( c %12 )
				{
				case 0  : case 2  : case 4  : case 5 :
				case 7  : case 9  : case 11 :
				{
					Rectangle rectkey   =  new Rectangle(0+c*b+xpi+2,ypi,b-2,heipi);
					gpi.FillRectangle(sbivory, rectkey);
					break;
				}
				default :
					{
					// A black key fills the top four fifths; the bottom fifth is split into two
					// ivory halves, which f1_Click assigns to the white neighbours.
					Rectangle black1    =  new Rectangle(xpi+c*b+2,ypi,b-3,heipi/5*4);
					gpi.FillRectangle(sbblack, black1);
					Rectangle black64   =  new Rectangle(xpi+c*b, ypi+heipi/5*4+2   ,b/2-1,heipi/5*1);
					gpi.FillRectangle(sbivory, black64);
					Rectangle black32   =  new Rectangle(xpi+c*b+b/2+1 ,ypi+heipi/5*4+2   ,b,heipi/5*1);
					gpi.FillRectangle(sbivory, black32);
					break;
					}
				}  // switch
				// An "o" marks the first key of each group of 12.
				if (c %12 == 0) gpi.DrawString("o", myfontkey, sbblack, xpi+c*b ,ypi);
			} // for
		}

		/// <summary>
		/// In drum mode, labels each key with its drum's quick name. Entry li sits over keyboard
		/// index li - 27, the inverse of f1_Click's + 27; entries with empty names are skipped.
		/// </summary>
		internal void drawrytNames(Object sender, PaintEventArgs e)
		{
		Graphics g = e.Graphics;
		if (Channel == 9) 
		{
			int li = 0;
			string drn;

			foreach(string part in rytquick)
			{
				// Quickname of the drum
				drn =  part;
				if (drn != "") 
					g.DrawString(drn, myfont7, sbgreen, xpi + (li-27) * keypixpi +1  , ypi+ heipi/4 + li%2 * 10-1-2);
				li++;
			}
		} // chn.9
		}

		internal void drawMyGrid(Object sender, PaintEventArgs e)
		{
		if (Channel == 9)  // only in Rhytm-Editor
		{
			Graphics g = e.Graphics;

			// The dash styles are set on every paint before the pens are picked below.
			penbluedot.DashStyle  =  System.Drawing.Drawing2D.DashStyle.Dot;
			penbluedash.DashStyle =  System.Drawing.Drawing2D.DashStyle.Dash;
			// WorkingEditor Backclear
			Rectangle wobacke = new Rectangle(RhythmOriginX, RhythmOriginY-12, widwo+prewo, RhythmGridHeight+12);
			g.FillRectangle(sbpaper, wobacke);
			// WorkingEditor Vert.
			for(int ci=0; ci < colswo ; ci++)
			{
				// Within each 16-step beat, steps 3, 6 and 9 get a dashed line and a "y" label,
				// and the other steps get dotted lines.
				if (ci% TicksPerBeat == 3 ||ci % TicksPerBeat == 6 || ci % TicksPerBeat == 9) 
				{
					penx = penbluedash;
					g.DrawString("y", myfont, sbivory, ci*colpix+GridOriginX ,RhythmOriginY-12);
				}
				else
				{ 
					penx = penbluedot;
				}

				g.DrawLine(penx, ci*colpix+GridOriginX, RhythmOriginY, ci*colpix+GridOriginX, RhythmOriginY+RhythmGridHeight);
				// Each beat start gets its number and a thicker line, e.g. column 32 is labelled
				// 3.
				if (ci % TicksPerBeat == 0) g.DrawString((ci/TicksPerBeat+1).ToString(), myfont, sbivory, ci*colpix+GridOriginX ,RhythmOriginY-12);
				// red for 1
				if (ci % TicksPerBeat == 0) g.DrawLine(peninput, ci*colpix+GridOriginX, RhythmOriginY-12, ci*colpix+GridOriginX, RhythmOriginY+RhythmGridHeight);
			}
			// WorkingEditor Hor.
			int li =  0;
			int cb =  0;
			string mstr =  "";
			for(li=0;li < linswo ; li++)
			{
				g.DrawLine(peninput, RhythmOriginX, RhythmOriginY+li*linheiwo, prewo+widwo+8, RhythmOriginY+li*linheiwo);

				// The name column is redrawn from rychoi, so labels drawn earlier by drawrytlin
				// survive a repaint.
				cb =  (int)(rychoi[li]);
				if (cb != 0) 
				{
					// Name
					mstr =  rytquick[cb];
					if (mstr.Length == 0) mstr =  cb.ToString();
					g.DrawString(mstr, myfont, sbblack, RhythmOriginX-1, RhythmOriginY+li*linheiwo+2);
				}
			}

			// empty  Rhythms init because of remarking !!!
			for(int liny =  0; liny < colswo; liny++) RhythmPattern[0,liny] =  0;
			// Row 0 is rebuilt on every drum-mode paint, with one hit at each bar start (0, 16,
			// 32, 48 for 4 bars), and row 1 always gets step 0. The next paint replaces any edits
			// to those cells.
			for(int linx =  0; linx < barsdisplay; linx++) RhythmPattern[0,linx*TicksPerBeat] =  1;
			// Bassdrum always Beat1
			RhythmPattern[1,0] =  1;

			// Compose Rythms
			int tyna, tync, tyne;
			// Draws every set cell, including columns beyond the current loop length.
			for (tyna =  0; tyna < linswo; tyna++)
			{
				for(tync=0;  tync < colswo; tync++)
				{
					tyne =  RhythmPattern[tyna,tync];
					if (tyne > 0) 
						g.FillEllipse(sbred, prewo+(tync + 1) * colpix+1, RhythmOriginY  + tyna *linheiwo +4, 6,8);	// 6+8
				}
			}  // linswo
		} // rytmparts
		}

		/// <summary>
		/// Restarts the step clock at step 0 from now. Every change of tempo, bar count or position
		/// calls it, which keeps StartTime, checks and TickCounter consistent.
		/// </summary>
		internal static void mytimerreset()
		{
			StartTime    =  DateTime.Now.Ticks;
			checks  =  0;
			TickCounter     =  0;
		}

		private void initInstNames()
		{
			// groups
			string groupnames =  "DRUMS,PIANO,CHROM-PERCUS,ORGAN,GUITAR,BASS,STRINGS,ENSEMBLE,BRASS,REED,PIPE,SYNTI-LEAD,SYNTI-PAD,SYNTI-FX,ETHNIC,PERCUSSIVE,SPECIAL-FX";
			string ss1 =  groupnames;
			char[] cut1   =  {','};
			// 17 names with index 0 for drums, matching the 17 group box items.
			igroup  =  ss1.Split(cut1);

			// Instrument-Names
			string  [] gspiano1  =  new string [8] {"Grand-Piano","Bright-Piano","EGrand-Piano","Honky-tonk","E-Piano1","E-Piano2","Harpsichord","Clavinova"};
			string  [] gspiano2  =  new string [8] {"Celesta","Glockenspiel","MusicBox","Vibraphone","Marimba","Xylophone","Tubular-Bells","Dulcimer"};
			string  [] gsorgan   =  new string [8] {"Drawbar-Organ","Perc.Organ","Rock-Organ","Church-Organ", "Reed-Organ","Accordion", "Harmonica","TangoAccord"};
			string  [] gsguitar  =  new string [8] {"Nylon-Guitar","Steel-Guitar","Jazz-Guitar","Clean-Guitar","Muted-Guitar","Overdrive-Git","Distort-Git","GitHarmonics"};
			string  [] gsbass    =  new string [8] {"A-Bass","Fingered-Bass","Picked-Bass","Fretless-Bass","Slap-Bass1","Slap-Bass2","Synth-Bass1","Synth-Bass2"};
			string  [] gsstrings =  new string [8] {"Violin","Viola","Cello","Contrabass","TremoloString","PizzictoString","Harp","Timpani"};
			string  [] gsensem   =  new string [8] {"Strings1","Strings2","Syn-Strings1","Syn-Strings2","choir-Aahs","Voice-Oohs","Synth-Voice","Orchestra-Hit"};
			string  [] gsbrass   =  new string [8] {"Trumpet","Trombone","Tuba","Muted-Trumpet","French-Horn","Brass-Section","Synth-Brass1","Synth-Brass2"};
			string  [] gsreed    =  new string [8] {"Soprano-Sax","Alto-Sax","Tenor-Sax","Baritone-Sax","Oboe","English-Horn","Bassoon","Clarinet"};
			string  [] gspipe    =  new string [8] {"Piccolo","Flute","Recorder","Pan-Flute","Blown-Bottle","Shakuhachi","Whistle","Ocarina"};
			string  [] gslead    =  new string [8] {"Square-Lead","Saw.-Lead","Calliope-Lead","Chiff-Lead","Charang-Lead","Voice-Lead","Fifth-Lead","Bass-Lead"};
			string  [] gspad     =  new string [8] {"New-Age-Pad","Warm-Pad","Polysynth-Pad","choir-Pad","Bowed-Pad","Metallic-Pad","Halo-Pad","Sweep-Pad"};
			string  [] gsfx      =  new string [8] {"Rain","Soundtrack","Crystal","Atmosphere","Brightness","Goblinswo","Echoes","Sci-Fi"};
			string  [] gsethnic  =  new string [8] {"Sitar","Banjo","Shamisen","Koto","Kalimba","Bagpipe","Fiddle","Shanai"};
			string  [] gsperc    =  new string [8] {"Tinkle-Bell","Agogo","Steel-Drums","Woodblock","Taiko-Drum","Melodic-Drum","Synth-Drum","Reverse-Cymbal"};
			string  [] gssfx     =  new string [8] {"GitFretNoise","Breath-Noise","Seashore","Bird-Tweet","Telephone","Helicopter","Applause","Gunshot"};

			// Fillup  InstName-Array  16 x 8  *
			string ss2;
			// Each group's eight names are joined with commas and split again into inst row i, so
			// rows 0..15 are filled.
			for(int i=0;i<16;i++)
			{
				switch(i)
				{  
				case 0: ss2 =  gspiano1[0] +","+gspiano1[1] +","+gspiano1[2]+","+gspiano1[3]+","+gspiano1[4]+","+gspiano1[5]+","+gspiano1[6]+","+gspiano1[7]; break;
				case 1: ss2 =  gspiano2[0] +","+gspiano2[1] +","+gspiano2[2]+","+gspiano2[3]+","+gspiano2[4]+","+gspiano2[5]+","+gspiano2[6]+","+gspiano2[7]; break;
				case 2: ss2 =  gsorgan[0]  +","+gsorgan[1]  +","+gsorgan[2] +","+gsorgan[3] +","+gsorgan[4] +","+gsorgan[5] +","+gsorgan[6] +","+gsorgan[7]; break;
				case 3: ss2 =  gsguitar[0] +","+gsguitar[1] +","+gsguitar[2]+","+gsguitar[3]+","+gsguitar[4]+","+gsguitar[5]+","+gsguitar[6]+","+gsguitar[7]; break;
				case 4: ss2 =  gsbass[0]   +","+gsbass[1]   +","+gsbass[2]  +","+gsbass[3]  +","+gsbass[4]  +","+gsbass[5]  +","+gsbass[6]  +","+gsbass[7];  break;
				case 5: ss2 =  gsstrings[0]+","+gsstrings[1]+","+gsstrings[2]+","+gsstrings[3]+","+gsstrings[4]+","+gsstrings[5]+","+gsstrings[6]+","+gsstrings[7]; break;
				case 6: ss2 =  gsensem[0]  +","+gsensem[1]  +","+gsensem[2] +","+gsensem[3] +","+gsensem[4] +","+gsensem[5] +","+gsensem[6] +","+gsensem[7]; break;
				case 7: ss2 =  gsbrass[0]  +","+gsbrass[1]  +","+gsbrass[2] +","+gsbrass[3] +","+gsbrass[4] +","+gsbrass[5] +","+gsbrass[6] +","+gsbrass[7];break;
				case 8: ss2 =  gsreed[0]   +","+gsreed[1]   +","+gsreed[2]  +","+gsreed[3]  +","+gsreed[4]  +","+gsreed[5]  +","+gsreed[6]  +","+gsreed[7];  break;
				case 9: ss2 =  gspipe[0]   +","+gspipe[1]   +","+gspipe[2]  +","+gspipe[3]  +","+gspipe[4]  +","+gspipe[5]  +","+gspipe[6]  +","+gspipe[7];  break;
				case 10: ss2 =  gslead[0]  +","+gslead[1]   +","+gslead[2] +","+gslead[3]  +","+gslead[4]  +","+gslead[5]  +","+gslead[6]  +","+gslead[7];  break;
				case 11: ss2 =  gspad[0]   +","+gspad[1]    +","+gspad[2]  +","+gspad[3]   +","+gspad[4]   +","+gspad[5]   +","+gspad[6]   +","+gspad[7];  break;
				case 12: ss2 =  gsfx[0]    +","+gsfx[1]     +","+gsfx[2]   +","+gsfx[3]    +","+gsfx[4]    +","+gsfx[5]    +","+gsfx[6]    +","+gsfx[7];  break;
				case 13: ss2 =  gsethnic[0]+","+gsethnic[1] +","+gsethnic[2]+","+gsethnic[3]+","+gsethnic[4]+","+gsethnic[5]+","+gsethnic[6]+","+gsethnic[7]; break;
				case 14: ss2 =  gsperc[0]  +","+gsperc[1]   +","+gsperc[2] +","+gsperc[3]  +","+gsperc[4]  +","+gsperc[5]  +","+gsperc[6]  +","+gsperc[7];  break;
				case 15: ss2 =  gssfx[0]   +","+gssfx[1]    +","+gssfx[2]  +","+gssfx[3]   +","+gssfx[4]   +","+gssfx[5]   +","+gssfx[6]   +","+gssfx[7];  break;
				default: ss2 =  "-,-,-,-,-,-,-,-";  break;
				}
				
				char[] cut   =  {','};
				string[] words =  ss2.Split(cut);
				int j =  0;
				foreach(string ss in words)
				{
					inst[i,j] = ss;
					j++;
				}
			}  // for 16..


			// Percussions GM1
			string percinstab =  ",,,,,,,,,,,,,,,,,,,,,,,,,,,High-Q,Slap,Scratch-Push,Scratch-Pull,Sticks,Square-Click,"  +
				   "Metro-Click,Metro-Bell,A-BassDrum,Bass-Drum1,Side-Stick,A-Snare,Hand-Clap,Electric-Snare,Low-Floor-Tom," +
				   "Closed-HighHat,High-Floor-Tom,Pedal-HighHat,Low-Tom,Open-HighHat,Low-Mid-Tom,High-Mid-Tom,"         +
				   "Crash-Cymbal1,High-Tom,Ride-Cymbal1,Chinese-Cymbal,Ride-CymbalBell,Tambourine,Splash-Cymbal,Cowbell," +
	               "Crash-Cymbal2,Vibraslap,Ride-Cymbal2,High-Bongo,Low-Bongo,Mute-High-Bongo,Open-High-Bongo,Low-Conga," +
	               "High-Timbale,Low-Timbale,High-Agogo,Low-Agogo,Cabasa,Maracas,Short-Whistle,Long-Whistle,Short-Guiro," +
	               "Long-Guiro,Claves,High-Woodblock,Low-Woodblock,Mute-Cuica,Open-Cuica,Mute-Triangle,Open-Triangle," +  
	               "Shaker,Jingle-Bells,Belltree,Castanets,Mute-Surdo,Open-Surdo,Casta-close";

			//  Acrocnyms
			rytinst =  percinstab.Split(cut1);
			// Quick names exist only for the drums set just below; the rest stay empty and show as
			// numbers.
			for (int i =  0; i < maxdrumsounds; i++)  rytquick[i] =  "";
			rytquick[31] =  "st";rytquick[36] =  "bs";rytquick[37] =  "si";rytquick[39] =  "cp";rytquick[40] =  "sn";rytquick[42] =  "cl";
			rytquick[44] =  "pd";rytquick[45] =  "lt";rytquick[46] =  "op";rytquick[48] =  "mt";rytquick[49] =  "cy";rytquick[50] =  "ht";
			rytquick[51] =  "ri";rytquick[53] =  "cs";rytquick[54] =  "tc";rytquick[56] =  "cw";
			rytquick[69] =  "sa";rytquick[81] =  "tr";rytquick[83] =  "to";
			rytquick[70] =  "ma";rytquick[85] =  "ca";

			// Default drum per row: rows 0 and 1 get 70 and 85, and rows 2..7 the drums labelled
			// bs, sn, pd, op, cy and ri.
			rychoi[0]  = 70; rychoi[1]  = 85;
			// Coosing a rytm-setting
			rychoi[2]  = 36;rychoi[3]  = 40; rychoi[4]  = 44; rychoi[5]  = 46; rychoi[6]  = 49; rychoi[7]  = 51;
			for(int li=8; li < linswo; li++) rychoi[li] =  0;

			// Clears the whole grid, so a new or reset pattern starts empty.
			for(int li=0; li < linswo; li++)
			{
				for(int co=0; co < colswo; co++) RhythmPattern[li,co] = 0;
			}
		}

	}  // main program
}
