/*
 * Runs SMS processing on a timer through one shared instance, which Start creates and Stop
 * disposes under a lock. The first run comes about a minute after Start and later runs about an
 * hour apart, each moved into the allowed hours by NextInterval. Each run stops the timer,
 * generates and then sends messages for every company that GetCompanies returns, and logs any
 * exception. It then restarts the timer unless Dispose has cleared it.
 */
using Ellenia.Pawnshop.Services;
using System;
using log4net;
using System.Timers;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Services.Helpers;

namespace Ellenia.Pawnshop.Services
{
    public class SmsScheduler : IDisposable
    {
        private readonly ILog Logger = LogManager.GetLogger(typeof(SmsScheduler));

        /// <summary>
        /// Guards _instance, so concurrent Start and Stop calls create or dispose at most one
        /// scheduler.
        /// </summary>
        private static readonly object _syncObject = new object();

        private static SmsScheduler _instance;

        private readonly SmsService _smsService;

        private Timer _timer;

        private SmsScheduler()
        {
            _smsService = new SmsService();

            // The first tick is about a minute away, or at 07:00 if that minute falls outside the
            // allowed hours.
            _timer = new Timer(NextInterval(true));
            _timer.Elapsed += OnTimer;
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
            // Clearing the field tells a run still in progress not to restart the timer.
            _timer = null;
        }

        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Elapsed fires on a pool thread; stopping first keeps a long run from overlapping
                // the next tick.
                _timer.Stop();

                foreach (int idCompany in _smsService.GetCompanies())
                {
                    // Generate comes first, so messages created in this run are sent in the same
                    // run.
                    _smsService.Generate(idCompany);
                    _smsService.Send(idCompany);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Błąd podczas obsługi wiadomości SMS", ex);
            }
            finally
            {
                if (_timer != null)
                {
                    // Later runs wait about an hour; Interval takes milliseconds, which is what
                    // NextInterval returns.
                    _timer.Interval = NextInterval(false);
                    _timer.Start();
                }
            }
        }

        private double NextInterval(bool initial)
        {
            TimeSpan interval = initial ? TimeSpan.FromMinutes(1) : TimeSpan.FromHours(1);
            // Runs are kept between 07:00 and 21:00; a next run past 21:00 is moved to 07:00
            // tomorrow, one before 07:00 to 07:00 today. At 20:30 an hour's wait would end at
            // 21:30, so the wait becomes 10.5 hours.
            if (DateTime.Now.Add(interval) > DateTime.Today.AddHours(21))
            {
                interval = DateTime.Today.AddDays(1).AddHours(7) - DateTime.Now;
            }
            else if (DateTime.Now.Add(interval) < DateTime.Today.AddHours(7))
            {
                interval = DateTime.Today.AddHours(7) - DateTime.Now;
            }

            return interval.TotalMilliseconds;
        }

        public static void Start()
        {
            lock (_syncObject)
            {
                if (_instance == null)
                {
                    _instance = new SmsScheduler();
                }
            }
        }

        public static void Stop()
        {
            lock (_syncObject)
            {
                if (_instance != null)
                {
                    _instance.Dispose();
                    _instance = null;
                }
            }
        }
    }
}
