/*
 * Keeps one shared record of the signed-in user's chosen slot and a day-by-day grid of delivery or
 * collection slots, both filled asynchronously through Controller commands whose callbacks update
 * state and raise events. Initialise must run first: it resolves the grocery controller and hooks
 * sign-in, after which the sign-in and sign-out handlers swap subscriptions and sign-out clears
 * the chosen slot. Slot loading starts with LoadDeliverySlots or LoadCollectionSlots, which reset
 * the grid. The first successful response builds one DaySlots per date of each week range, and
 * each response fills the days of its own week and marks the cheapest ones. The booked slot is
 * then located in the grid by date and start hour, and amend-order mode adds parsing of the
 * original slot times and the checkout deadline.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CCube.Core.Logger;
using CCube.Core.Common;
using CCube.Core.Controller;

using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;

using CCube.Grocery;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdParamVOs;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;

using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
    /// <summary>
    /// Instances are only built through Instance, since the constructor is protected; subclasses
    /// can override the virtual request and response methods.
    /// </summary>
    public class SlotManager : ISlotController
    {
        /// <summary>
        /// Action names identifying each command sent through Controller.ExecuteCommand.
        /// </summary>
        protected const string GetChosenSlotInfoActionName = "SlotManagerGetChosenSlotInfo";
        protected const string ListDeliverySlotsActionName = "SlotManagerListDeliverySlots";
        protected const string ReserveDeliverySlotActionName = "SlotManagerReserveDeliverySlot";

        protected const string ListCollectionSlotsActionName = "SlotManagerListCollectionSlots";
        protected const string ReserveCollectionSlotActionName = "SlotManagerReserveCollectionSlot";
        /// <summary>
        /// Marked volatile so the double-checked lock in Instance does not hand another thread a
        /// reference before construction is visible to it.
        /// </summary>
        protected static volatile SlotManager instance;
        protected static object syncRoot = new object();

        /// <summary>
        /// Chosen slot from the last successful chosen-slot response. It is null before the first
        /// one and after ResetChosenSlot, which is why IsSlotBooked checks it before other methods
        /// read it.
        /// </summary>
        protected ChosenSlotEntity chosenSlotDetails;
        /// <summary>
        /// Takes Updating, Idle or Error here; Updating blocks a second RefreshChosenSlot until the
        /// response arrives or the request is cancelled.
        /// </summary>
        protected SlotState chosenSlotInfoState;
        /// <summary>
        /// Records whether the grid holds delivery or collection slots, so LoadSlotsForDayIndex and
        /// LoadSlotsForWeekNumber send the matching request.
        /// </summary>
        protected SlotType slotResultType;
        /// <summary>
        /// Postcode and store id from the last LoadCollectionSlots call, reused for every later
        /// collection request for another week.
        /// </summary>
        protected string currentCollectionPostcode;
        protected string currentCollectionVirtualStoreId;

        #region Slots
        /// <summary>
        /// One entry per calendar day across all week ranges, in range order, so indexes 0 to 6 are
        /// week 0 when each range has seven days; each entry carries its range's position as
        /// WeekNumber.
        /// </summary>
        protected List<DaySlots> slots;

        /// <summary>
        /// State and last response of the slot-list request; SlotsUpdated listeners read these to
        /// tell success from error.
        /// </summary>
        protected SlotState slotsUpdateState;
        protected ActionResponse slotsUpdateResponse;
        /// <summary>
        /// Last chosen-slot response, kept alongside the details.
        /// </summary>
        protected ActionResponse choosenSlotInfoResponse;
        #endregion

        /// <summary>
        /// Ids returned by Controller.ExecuteCommand for pending requests, or -1 when none is
        /// pending; they are used to cancel those requests.
        /// </summary>
        protected int refreshChosenSlotRequestId = -1;
        protected int slotsUpdateRequestId = -1;
        /// <summary>
        /// Set once the week ranges from a response have built the day entries; until then the
        /// booked-slot lookups return -1.
        /// </summary>
        protected bool weekSlotsInitialised = false;
        /// <summary>
        /// Checkout deadline in amend mode, parsed from the chosen slot's CheckoutBy; it holds the
        /// default DateTime after a reset.
        /// </summary>
        protected DateTime amendModechangeBeforeDate;

        /// <summary>
        /// Start, end and charge text of the slot being amended, taken from the chosen slot when
        /// its message reports a new slot.
        /// </summary>
        private DateTime originalStartTime;
        private DateTime originalEndTime;
        private string originalServiceCharge;
        /// <summary>
        /// Date part only of the server time from the last successful response; see the
        /// CurrentServerDateTime setter.
        /// </summary>
        protected DateTime currentServerDateTime;

        /// <summary>
        /// Resolved in Initialise; every method that touches it needs Initialise to have run.
        /// </summary>
        protected IGroceryController groceryController;
        #region delegate methods

        /// <summary>
        /// Raised after a successful chosen-slot response, while ChosenSlotUpdateError is raised
        /// after a non-zero status code; both receive the response.
        /// </summary>
        public event ChosenSlotInfoHandler ChosenSlotUpdated;

        public event ChosenSlotInfoHandler ChosenSlotUpdateError;

        /// <summary>
        /// Raised when a chosen-slot request is about to be sent.
        /// </summary>
        public event ChosenSlotInfoUpdatingHandler ChosenSlotUpdating;

        /// <summary>
        /// Raised when a slot-list request is sent; SlotsUpdated follows on both success and error,
        /// so handlers check SlotsUpdateState.
        /// </summary>
        public event SlotManagerHandler SlotsUpdating;

        public event SlotManagerHandler SlotsUpdated;
        #endregion

        #region properties
        public static SlotManager Instance
        {
            get
            {
                
                if(instance == null)
                {
                    // The outer check skips the lock once the instance exists; the inner check
                    // stops two threads that both saw null from creating two managers.
                    lock (syncRoot)
                    {
                        if(instance == null)
                        {
                            instance = new SlotManager();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion

        #region ISlotController implementation
        public ChosenSlotEntity ChosenSlotDetails()
        {
            return chosenSlotDetails;
        }

        public SlotState ChosenSlotInfoState()
        {
            return chosenSlotInfoState;
        }

        /// <summary>
        /// Returns the field itself. ResetLoadingSlots and InitialiseWeekSlots replace it with a
        /// new list, so a caller holding the old list stops seeing updates.
        /// </summary>
        public IEnumerable<DaySlots> DaySlots()
        {
            return slots;
        }

        public ActionResponse SlotsUpdateResponse()
        {
            return slotsUpdateResponse;
        }

        public SlotState SlotsUpdateState()
        {
            return slotsUpdateState;
        }
        #endregion

        /// <summary>
        /// Starts the server date at today's local date until a response supplies the server time.
        /// </summary>
        protected SlotManager()
        {
           CurrentServerDateTime = DateTime.Today;
        }

        protected DateTime CurrentServerDateTime

        {
            get{ return currentServerDateTime; }
            // Keeps only year, month and day, so 14:35 on a given day becomes midnight of that
            // day, with Kind Unspecified.
            set {
                    // removing time part
                   currentServerDateTime = new DateTime(value.Year, value.Month, value.Day);  
                 }
        }
          
        public DateTime AmendModechangeBeforeDate()
        {
            return amendModechangeBeforeDate;
        }

        public DateTime OriginalSlotStartTime()
        {
            return originalStartTime;
        }

        public DateTime OriginalSlotEndTime()
        {
            return originalEndTime;
        }

        /// <summary>
        /// Must be called once before anything else uses the grocery controller. It subscribes to
        /// sign-in and asks for the chosen slot, but RefreshChosenSlot only sends the request if
        /// the user is already signed in.
        /// </summary>
        public void Initialise()
        {
            groceryController = GroceryIOC.Resolve<IGroceryController>();
            groceryController.UserSignedIn += HandleUserSignedIn;
          
            RefreshChosenSlot();
        }

        // Change of state
        #region UserSigned
        public void HandleUserSignedIn()
        {
            // Swaps to listening for sign-out, so sign-in and sign-out are each handled once,
            // alternately.
            groceryController.UserSignedIn -= HandleUserSignedIn;    
            groceryController.UserSignedOut += HandleUserSignedOut;
        }

        public void HandleUserSignedOut()
        {
            groceryController.UserSignedOut -= HandleUserSignedOut;
            groceryController.UserSignedIn += HandleUserSignedIn; 

            // Clears the chosen slot and cancels any pending refresh, so the next user does not
            // see it.
            ResetChosenSlot();
        }
        #endregion

        #region ChosenSlot
        public void RefreshChosenSlot()
        {
            // Only update if the user has signed in
            if(groceryController.SignedIn())
            {
                // Guards against a second request while one is pending. The state becomes Updating
                // before the event fires so listeners see it, and the returned id lets
                // CancelRefreshChosenSlot stop the request.
                if(chosenSlotInfoState != SlotState.Updating)
                {
                    chosenSlotInfoState = SlotState.Updating;

                    OnChosenSlotUpdating();

                    ChosenSlotInfoCmdParamVO cmdParamVO = new ChosenSlotInfoCmdParamVO();
                        cmdParamVO.IsSurchargeMessageRequired = true;

                    groceryController.ShowNetworkActivityInProgress(true);
                    refreshChosenSlotRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(GetChosenSlotInfoActionName, cmdParamVO, HandleGetChosenSlotInfo, false));   
                }
            }
        }

        public void CancelRefreshChosenSlot()
        {
            if(refreshChosenSlotRequestId != -1)
            {
                groceryController.ShowNetworkActivityInProgress(false);
                Controller.Instance().CancelCommand(refreshChosenSlotRequestId); 

                refreshChosenSlotRequestId = -1;
            }

            // Always returns to Idle, even when nothing was pending, so RefreshChosenSlot is no
            // longer blocked.
            chosenSlotInfoState = SlotState.Idle;
        }

        public void ResetChosenSlot()
        {
            CancelRefreshChosenSlot();

            chosenSlotDetails = null;

            amendModechangeBeforeDate = new DateTime();
        }


        /// <summary>
        /// True only when details exist and the server flags the slot as available; all booked-slot
        /// lookups below depend on this check.
        /// </summary>
        public bool IsSlotBooked()
        {
            return chosenSlotDetails != null && chosenSlotDetails.IsDeliverySlotAvailable;
        }

        // Load the status for the chosen valid chosen slot after signing into website
        protected virtual void HandleGetChosenSlotInfo(ActionResponse response)
        {
            // The request id and network indicator are cleared first, so they are reset on every
            // outcome.
            refreshChosenSlotRequestId = -1;
            choosenSlotInfoResponse = response;
            groceryController.ShowNetworkActivityInProgress(false);

            if (response == null)
            {
                // A null response sets Error without raising ChosenSlotUpdateError.
                chosenSlotInfoState = SlotState.Error;
                return;
            }

            // Status code 0 means success; any other code sets Error and raises the error event.
            if (choosenSlotInfoResponse.ResponseVO.StatusCode == 0)
            {
                ChosenSlotInfoCmdResponse cmdResponse = response.ResponseVO as ChosenSlotInfoCmdResponse;
                // A missing server time stores DateTime.MinValue.
                CurrentServerDateTime =!choosenSlotInfoResponse.ResponseVO.GMTServerDatetime.HasValue ? DateTime.MinValue :  choosenSlotInfoResponse.ResponseVO.GMTServerDatetime.Value;
                chosenSlotInfoState = SlotState.Idle;

                chosenSlotDetails = cmdResponse.ChosenSlot;

                // Update the surcharge information
                GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(chosenSlotDetails.BasketSurchargeMsg, chosenSlotDetails.BasketSurchargeHelpMsg);

                // If in amend mode then update the messages that replace the default message.
                if(groceryController.IsInAmendOrderMode())
                {
                    // In amend mode, the checkout deadline and original slot times are refreshed
                    // before ChosenSlotUpdated fires, so handlers can read them.
                    UpdateAmendOrderMessage(chosenSlotDetails.DeliverySlotInfo);
                    UpdateOriginalSlotDateTime();
                }

                OnChosenSlotUpdated(choosenSlotInfoResponse);
            }
            else
            {
                chosenSlotInfoState = SlotState.Error;

                OnChosenSlotUpdateError(choosenSlotInfoResponse);
            }
        }

        /// <summary>
        /// An exception thrown by a handler is logged and not rethrown, so the response handling
        /// that called this still completes; any later handlers in the invocation list are skipped
        /// for that call.
        /// </summary>
        protected void OnChosenSlotUpdated(ActionResponse response)
        {
            if(ChosenSlotUpdated != null)
            {
                try
                {
                    ChosenSlotUpdated(response);
                }
                catch (Exception exception)
                {
                    CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.SlotManager, LogLevels.Error, String.Format("*** Exception in SlotManager ChosenSlotUpdated event :{0}", exception.Message));
                }
            }
        }

        protected void OnChosenSlotUpdating()
        {
            if(ChosenSlotUpdating != null)
            {
                try
                {
                    ChosenSlotUpdating();
                }
                catch (Exception exception)
                {
                    CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.SlotManager, LogLevels.Error, String.Format("*** Exception in SlotManager ChosenSlotUpdating event :{0}", exception.Message));
                }
            }
        }

        protected void OnChosenSlotUpdateError(ActionResponse response)
        {
            if(ChosenSlotUpdateError != null)
            {
                try
                {
                    ChosenSlotUpdateError(response);
                }
                catch (Exception exception)
                {
                    CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.SlotManager, LogLevels.Error, String.Format("*** Exception in SlotManager ChosenSlotUpdateError event :{0}", exception.Message));
                }
            }
        }
        #endregion

        /// <summary>
        /// Uses the same logging wrapper for the slot-list events.
        /// </summary>
        protected void OnSlotsUpdating()
        {
            if(SlotsUpdating != null)
            {
                try
                {
                    SlotsUpdating();
                }
                catch (Exception exception)
                {
                    CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.SlotManager, LogLevels.Error, String.Format("*** Exception in SlotManager SlotsUpdating event :{0}", exception.Message));
                }
            }
        }

        protected void OnSlotsUpdated()
        {
            if(SlotsUpdated != null)
            {
                try
                {
                    SlotsUpdated();
                }
                catch (Exception exception)
                {
                    CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.SlotManager, LogLevels.Error, String.Format("*** Exception in SlotManager SlotsUpdated event :{0}", exception.Message));
                }
            }
        }

        #region week slot handing
    
        /// <summary>
        /// Finds the booked slot in the whole grid. It returns the day index, sets section to 0 for
        /// the morning list or 1 for the afternoon list, and sets index to the position in that
        /// list, matching on date and then start hour. It returns -1 when no slot is booked, the
        /// grid is unbuilt, the day is missing, or neither list has that hour.
        /// </summary>
        public int DayIndexForBookedSlot(out int section, out int index)
        {   
            
            section = 0;
            index = -1;

            if(IsSlotBooked() && weekSlotsInitialised)
            {
                // Searches the full list, so the returned day index counts from the first day of
                // the first week rather than within the booked week.
                var currentDayIndex = slots.FindIndex(i => i.DayDate == chosenSlotDetails.SlotStartTime.Value.Date);
                if(currentDayIndex != -1)
                {
                    // Example: for a slot booked at 14:00, the morning list has no 14:00 start, so
                    // index stays -1 and the afternoon list is searched; a match there at position
                    // 2 gives section 1 and index 2.
                    if (MorningSlotsForDayIndex(currentDayIndex) != null)
                        index = MorningSlotsForDayIndex(currentDayIndex).ToList().FindIndex(i => i.StartTime.Hour == chosenSlotDetails.SlotStartTime.Value.Hour);
                    
                    if(index == -1) // Find in afternoon
                    {
                        if (AfternoonSlotsForDayIndex(currentDayIndex) != null)
                            index = AfternoonSlotsForDayIndex(currentDayIndex).ToList().FindIndex(i => i.StartTime.Hour == chosenSlotDetails.SlotStartTime.Value.Hour);

                        if(index != -1)
                        {
                            section = 1;
                            return currentDayIndex;
                        }
                    }
                    else
                    {
                        return currentDayIndex;
                    }
                }
            }
        
            return -1;
        }

        /// <summary>
        /// Locates the booked slot by week. It returns the WeekNumber, sets dayIndex within that
        /// week's days and slotIndex within the day's full slot list, matched by start hour; these
        /// are the indexes SlotWithIndexes takes. It returns -1 when any step finds nothing, and
        /// leaves dayIndex set if only the slot search failed.
        /// </summary>
        public int WeekNumberForBookedSlot(out int dayIndex, out int slotIndex)
        {
            dayIndex = -1;
            slotIndex = -1;

            if(IsSlotBooked() && weekSlotsInitialised)
            {
                var weekSlots = slots.FindAll(i => i.WeekNumber == chosenSlotDetails.WeekNumber);
                if(weekSlots != null && weekSlots.Count() > 0)
                {
                    dayIndex = weekSlots.FindIndex(i => i.DayDate == chosenSlotDetails.SlotStartTime.Value.Date);
                    if(dayIndex != -1)
                    {
                        if(weekSlots[dayIndex].Slots != null)
                        {
                            slotIndex = weekSlots[dayIndex].Slots.ToList().FindIndex(i => i.StartTime.Hour == chosenSlotDetails.SlotStartTime.Value.Hour);
                            if(slotIndex != -1)
                            {
                                return chosenSlotDetails.WeekNumber;
                            }
                        }
                        else
                        {
                            return -1;
                        }
                    }
                }
            }

            return -1;
        }

        public void ResetLoadingSlots()
        {
            // Cancels any pending slot request and drops the grid. Setting Idle lets the next List
            // call pass its Updating guard, and clearing weekSlotsInitialised makes the next
            // response rebuild the days from its week ranges.
            if(slotsUpdateRequestId != -1)
            {
                groceryController.ShowNetworkActivityInProgress(false);
                Controller.Instance().CancelCommand(slotsUpdateRequestId); 
            }

            weekSlotsInitialised = false;
            slots = new List<DaySlots>();
            slotsUpdateState = SlotState.Idle;
        }

        /// <summary>
        /// Starts a fresh delivery grid and requests the given week; results arrive later through
        /// HandleListDeliverySlotsResponse.
        /// </summary>
        public void LoadDeliverySlots(int weekNumber)
        {
            ResetLoadingSlots();
            slotResultType = SlotType.Delivery;
            ListDeliverySlotsForWeekIndex(weekNumber);
        }

        /// <summary>
        /// Does the same for collection; the postcode and store id are kept for requests for other
        /// weeks.
        /// </summary>
        public void LoadCollectionSlots(int weekNumber, string postcode, string virtualStoreId)
        {
            ResetLoadingSlots();
            slotResultType = SlotType.Collection;
            currentCollectionPostcode = postcode;
            currentCollectionVirtualStoreId = virtualStoreId;
            ListCollectionSlotsForWeekIndex(weekNumber);
        }

        #region List Slots
        protected virtual void ListDeliverySlotsForWeekIndex(int weekIndex)
        {
            // Skipped while a slot request is pending, so only one is in flight; the week number
            // comes back on the response's ReqParamVO.
            if (slotsUpdateState != SlotState.Updating)
            {             
                DeliverySlotsCmdParamVO cmdParamVO = new DeliverySlotsCmdParamVO();
                cmdParamVO.WeekNumber = weekIndex;
                cmdParamVO.IsDateFormattingRequired = true;

                groceryController.ShowNetworkActivityInProgress(true);

                slotsUpdateRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(ListDeliverySlotsActionName, cmdParamVO, HandleListDeliverySlotsResponse, true));
                slotsUpdateState = SlotState.Updating;

                OnSlotsUpdating();
            }
        }

        protected virtual void ListCollectionSlotsForWeekIndex(int weekIndex)
        {
            if(slotsUpdateState != SlotState.Updating)
            {
                CollectionSlotCmdParamVO cmdParamVO = new CollectionSlotCmdParamVO(currentCollectionVirtualStoreId, currentCollectionPostcode);
                cmdParamVO.WeekNumber = weekIndex;
                cmdParamVO.IsDateFormattingRequired = true;

                groceryController.ShowNetworkActivityInProgress(true);

                slotsUpdateRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(ListCollectionSlotsActionName, cmdParamVO, HandleListCollectionSlotsResponse, true));
                slotsUpdateState = SlotState.Updating;

                OnSlotsUpdating();
            }
        }

        /// <summary>
        /// Stores the response and clears the request id and network indicator on every outcome. On
        /// status 0 it builds the grid if needed, fills the requested week's days, marks the
        /// cheapest slots and sets Idle; otherwise it sets Error. SlotsUpdated fires either way.
        /// </summary>
        protected virtual void HandleListDeliverySlotsResponse(ActionResponse response)
        {
            slotsUpdateResponse = response;
            slotsUpdateRequestId = -1;
            groceryController.ShowNetworkActivityInProgress(false);

            if(slotsUpdateResponse.ResponseVO.StatusCode == 0)
            {
                DeliverySlotsCmdResponse cmdResponse = slotsUpdateResponse.ResponseVO as DeliverySlotsCmdResponse;
                CurrentServerDateTime  = !slotsUpdateResponse.ResponseVO.GMTServerDatetime.HasValue ? DateTime.MinValue :  slotsUpdateResponse.ResponseVO.GMTServerDatetime.Value;
                if(!weekSlotsInitialised)
                {
                    InitialiseWeekSlots(cmdResponse.WeekRanges);
                }

                // The week comes from the request parameters echoed back on the response, not from
                // the slot data.
                SaveSlots((slotsUpdateResponse.ReqParamVO as DeliverySlotsCmdParamVO).WeekNumber, cmdResponse.DeliverySlots);
                FilterCheapestSlots((slotsUpdateResponse.ReqParamVO as DeliverySlotsCmdParamVO).WeekNumber);
                slotResultType = SlotType.Delivery;

                slotsUpdateState = SlotState.Idle;

                OnSlotsUpdated();
            }
            else
            {
                slotsUpdateState = SlotState.Error;

                OnSlotsUpdated();
            }
        }

        /// <summary>
        /// Mirrors the delivery handler for collection responses, reading CollectionSlots and the
        /// week from CollectionSlotCmdParamVO.
        /// </summary>
        protected virtual void HandleListCollectionSlotsResponse(ActionResponse response)
        {
            slotsUpdateResponse = response;
            slotsUpdateRequestId = -1;
            groceryController.ShowNetworkActivityInProgress(false);

            if(slotsUpdateResponse.ResponseVO.StatusCode == 0)
            {
                ListCollectionSlotsCmdResponse cmdResponse = slotsUpdateResponse.ResponseVO as ListCollectionSlotsCmdResponse;
                CurrentServerDateTime  = !slotsUpdateResponse.ResponseVO.GMTServerDatetime.HasValue ? DateTime.MinValue :  slotsUpdateResponse.ResponseVO.GMTServerDatetime.Value;
                if(!weekSlotsInitialised)
                {
                    InitialiseWeekSlots(cmdResponse.WeekRanges);
                }

                SaveSlots((slotsUpdateResponse.ReqParamVO as CollectionSlotCmdParamVO).WeekNumber, cmdResponse.CollectionSlots);
                FilterCheapestSlots((slotsUpdateResponse.ReqParamVO as CollectionSlotCmdParamVO).WeekNumber);
                slotResultType = SlotType.Collection;

                slotsUpdateState = SlotState.Idle;

                OnSlotsUpdated();
            }
            else
            {
                slotsUpdateState = SlotState.Error;

                OnSlotsUpdated();
            }
        }

        /// <summary>
        /// Builds one DaySlots per date, with WeekNumber set to the range's position; for example,
        /// three seven-day ranges give 21 entries for weeks 0 to 2. It runs only on the first
        /// successful response after a reset.
        /// </summary>
        private void InitialiseWeekSlots(IEnumerable<WeekRangeEntity> weekRanges)
        {
            slots = new List<DaySlots>();

            for(int i = 0; i < weekRanges.Count(); i++)
            {
                WeekRangeEntity weekRange = weekRanges.ElementAt(i);

                var weekRangeDates = CreateWeekRangeDates(weekRange);

                if(weekRangeDates != null && weekRangeDates.Count() > 0)
                {
                    foreach(var weekDate in weekRangeDates)
                    {
                        DaySlots daySlots = new DaySlots(weekDate, i);
                        slots.Add(daySlots);
                    }
                }
            }

            weekSlotsInitialised = true;   
        }

        /// <summary>
        /// Fills each day of the given week that is not yet loaded. All slots of the week first
        /// produce a shared template of distinct start hour and length in hours, sorted by start,
        /// so 09:00 to 10:00 gives Start 9 and Duration 1. Each day then gets that template plus
        /// its own slots, matched by date and marked Available. A week with no slots gets empty
        /// days instead.
        /// </summary>
        private void SaveSlots(int weekNumber, IEnumerable<SlotEntity> updateSlots)
        {
            if(updateSlots != null && updateSlots.Count() > 0)
            {
                var availableSlots = updateSlots.Select(i => new SlotStartDuration { Start = i.SlotDateTimeStart.Value.Hour, Duration = i.SlotDateTimeEnd.Value.Hour - i.SlotDateTimeStart.Value.Hour}).Distinct(new SlotStartDurationComparer()).OrderBy(x => x.Start).ToList();
                for(int i = 0; i < slots.Count; i++)
                {
                    DaySlots daySlots = slots[i];   
                    if(daySlots.WeekNumber == weekNumber && !daySlots.SlotsLoaded)
                    {
                        daySlots.InitialiseDaySlots(availableSlots, updateSlots.Where(s => (s.SlotDateTimeStart.Value).Date.Equals(daySlots.DayDate.Date))
                            .Select(x => 
                            new Slot { 
                                SlotId = x.SlotId,
                                BranchId = x.BranchNumber,
                                Available = true,
                                ServiceCharge = (float) x.ServiceCharge,

                                StartTime = x.SlotDateTimeStart.Value,
                                EndTime = x.SlotDateTimeEnd.Value
                            }).ToList());
                    }
                }
            }
            else
            {
                for(int i = 0; i < slots.Count; i++)
                {
                    DaySlots daySlots = slots[i];
                    if(daySlots.WeekNumber == weekNumber && !daySlots.SlotsLoaded)
                    {
                        daySlots.InitialiseDaySlotsEmpty();
                    }
                }
            }

            // Runs after the week is filled, so the amend-order slot is looked up among loaded
            // days.
            CheckAmendOrderSlot();
        }

        /// <summary>
        /// Largest share of a week's available slots that may sit at the lowest charge for them
        /// still to be marked cheapest.
        /// </summary>
        private float maximumCheapestSlotsPerSlot = 0.3f;
        /// <summary>
        /// Marks the week's lowest-charged available slots as cheapest, unless too many share that
        /// charge. The search starts at 10.0, so a charge of 10 or more never becomes a new
        /// minimum. Example: 10 available slots, 3 at 2.00 and 7 at 4.50, gives 10 × 0.3 = 3 ≥ 3,
        /// so those three are marked; a fourth slot at 2.00 gives 3 &lt; 4, and none are marked.
        /// </summary>
        protected void FilterCheapestSlots(int weekNumber)
        {
            float cheapestServiceCharge = 10.0F;
            int totalSloteCount = 0;
            int cheapestSlotCount = 0;

            int start = 0;
            int end = 0;

            // Only weeks 0, 1 and 2 map to day ranges, seven days each, so the grid must hold at
            // least 7 × (week + 1) days; any other week leaves start and end at 0 and marks
            // nothing.
            switch(weekNumber)
            {
                case 0:
                    start = 0;
                    end = 7;
                    break;
                case 1:
                    start = 7;
                    end = 14;
                    break;
                case 2:
                    start = 14;
                    end = 21;
                    break;
            }

            for(var d = start; d < end; d++)
            {
                for(var s = 0; s < slots[d].Slots.Count(); s++)
                {
                    Slot slot = slots[d].Slots.ElementAt(s);

                    // if available then calc all
                    if(slot.Available)
                    {
                        totalSloteCount = totalSloteCount + 1;

                        // A new lower charge resets the count to 0, and the check below then
                        // counts this slot as the first at that charge.
                        if(slot.ServiceCharge < cheapestServiceCharge)
                        {
                            cheapestServiceCharge = slot.ServiceCharge;
                            cheapestSlotCount = 0;
                        }
                    }

                    // count how many are the same as cheapest
                    if(slot.Available && slot.ServiceCharge == cheapestServiceCharge)
                    {
                        cheapestSlotCount = cheapestSlotCount + 1;
                    }
                }
            }

            // mark as cheapest
            if((totalSloteCount * maximumCheapestSlotsPerSlot) >= cheapestSlotCount)
            {
                for(var d = start; d < end; d++)
                {
                    for(var s = 0; s < slots[d].Slots.Count(); s++)
                    {
                        Slot slot = slots[d].Slots.ElementAt(s);

                        if(slot.Available && slot.ServiceCharge == cheapestServiceCharge)
                        {
                            slots[d].Slots.ElementAt(s).cheapestSlot = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In amend mode it takes the chosen slot's times, or the original times when the message
        /// reports a new slot, and looks up that day in the grid.
        /// </summary>
        protected void CheckAmendOrderSlot()
        {
            if(groceryController.IsInAmendOrderMode())
            {
                if(slots != null && slots.Count() > 0)
                {
                    var startTime = chosenSlotDetails.SlotStartTime.Value;
                    var endTime = chosenSlotDetails.SlotEndTime.Value;
                    if(NewSlotTimeExists())
                    {
                        startTime = originalStartTime;
                        endTime = originalEndTime;
                    }

                    var amendSlot = new Slot();
                    amendSlot.Available = true;
                    amendSlot.SlotId = string.Empty;
                    amendSlot.StartTime = startTime;
                    amendSlot.EndTime = endTime;

                    var daySlots = slots.Find(i => i.DayDate.Date == amendSlot.StartTime.Date);
                    if(daySlots != null && daySlots.SlotsLoaded)
                    {
        
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Returns the day's full month name in the current culture, or empty when the list is null
        /// or the index is past its end.
        /// </summary>
        public string MonthNameForDayIndex(int dayIndex)
        {
            if(slots != null && dayIndex < slots.Count())
            {
                return slots[dayIndex].DayDate.ToString("MMMM");
            }

            return string.Empty;
        }

        /// <summary>
        /// True when the day is loaded and at least one of its slots is available.
        /// </summary>
        public bool SlotsAvailableForDayIndex(int dayIndex)
        {
            if(SlotsLoadedForDayIndex(dayIndex))
            {
                bool bDaySlotAvailable = false;
                foreach (var slot in slots[dayIndex].Slots)
                {
                    if (slot.Available)
                    {
                        bDaySlotAvailable = true;
                        break;
                    }
                }
                return bDaySlotAvailable;
            }

            return false;
        }

        public bool SlotsLoadedForDayIndex(int dayIndex)
        {
            if(slots != null && dayIndex < slots.Count())
            {
                return slots[dayIndex].SlotsLoaded;
            }

            return false;
        }

        /// <summary>
        /// Returns null rather than an empty list for days that are not loaded, which
        /// DayIndexForBookedSlot checks before searching.
        /// </summary>
        public IEnumerable<Slot> MorningSlotsForDayIndex(int dayIndex)
        {
            if(SlotsLoadedForDayIndex(dayIndex))
            {
                return slots[dayIndex].MorningSlots();
            }

            return null;
        }

        public IEnumerable<Slot> AfternoonSlotsForDayIndex(int dayIndex)
        {
            if(SlotsLoadedForDayIndex(dayIndex))
            {
                return slots[dayIndex].AfternoonSlots();
            }

            return null;
        }

        // Note: slots are not guaranteed to have been returned when this call completes 
        public void LoadSlotsForDayIndex(int dayIndex)
        {
            // Maps the day to its week and requests that week with the last used slot type,
            // reusing the stored postcode and store id for collection.
            if(slots != null && dayIndex < slots.Count())
            {
                if(slotResultType == SlotType.Delivery)
                {
                    ListDeliverySlotsForWeekIndex(slots[dayIndex].WeekNumber);
                }
                else
                {
                    ListCollectionSlotsForWeekIndex(slots[dayIndex].WeekNumber);
                }
            }
        }

        /// <summary>
        /// Lists the range's dates from start through end inclusive: the first keeps its time as
        /// given, the rest fall at midnight one day apart, so a Monday-to-Sunday range gives seven
        /// dates. The do-while always adds at least one day after the start, so a one-day range
        /// gives two dates.
        /// </summary>
        private List<DateTime> CreateWeekRangeDates(WeekRangeEntity weekRange)
        {
            var dates = new List<DateTime>();
            
            dates.Add(weekRange.StartDate.HasValue ? weekRange.StartDate.Value : DateTime.MinValue);

            DateTime prevDate = weekRange.StartDate.Value.Date;
            do
            {
                prevDate = prevDate.AddDays(1);
                dates.Add(prevDate);
            } while (prevDate.Date < weekRange.EndDate.Value.Date);

            return dates;
        }

        /// <summary>
        /// True when a slot is booked and its message text, compared in lower case, contains either
        /// new-slot phrase.
        /// </summary>
        public bool NewSlotTimeExists()
        {
            if (IsSlotBooked())
            {
                if (chosenSlotDetails.DeliverySlotInfo.ToLower().Contains("your new delivery slot") ||
                    chosenSlotDetails.DeliverySlotInfo.ToLower().Contains("your new collection slot"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs only when the message reports a new slot and both original times are present. It
        /// parses those times and cuts the charge from the pound sign up to the next ". ", so
        /// "£4.50. Please" gives "£4.50". Parse errors are logged, and any values set before the
        /// error stay set.
        /// </summary>
        private void UpdateOriginalSlotDateTime()
        {
            try
            {
                if (NewSlotTimeExists())
                {
                    if (chosenSlotDetails.OriginalSlotDateTimeEnd.HasValue && chosenSlotDetails.OriginalSlotDateTimeStart.HasValue)
                    {
                        {
                            // Round-trips through ToString and Parse, so it relies on the current
                            // culture reading its own date format.
                            originalEndTime = DateTime.Parse(chosenSlotDetails.OriginalSlotDateTimeEnd.ToString());
                            originalStartTime = DateTime.Parse(chosenSlotDetails.OriginalSlotDateTimeStart.ToString());

                            int currencyPosition = chosenSlotDetails.DeliverySlotInfo.IndexOf('£');
                            if (currencyPosition != -1)
                            {
                                int periodPosition = chosenSlotDetails.DeliverySlotInfo.IndexOf(". ", currencyPosition);
                                if (periodPosition != -1)
                                {
                                    originalServiceCharge = chosenSlotDetails.DeliverySlotInfo.Substring(currencyPosition, periodPosition - currencyPosition);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                CoreContextManager.Logger.LogMessage(LogTypes.SlotManager, LogLevels.Error, "Exception:***** Error parsing original Date in Amend order chosen slot");
            }
        }
        private void UpdateAmendOrderMessage(string chosenSlotDeliveryInfo)
        {
            // Sets the deadline only when CheckoutBy has a value; otherwise the previous deadline
            // stays.
            if(chosenSlotDetails.CheckoutBy.HasValue)
            {
                amendModechangeBeforeDate = DateTime.Parse(chosenSlotDetails.CheckoutBy.ToString());
            }
        }


        /// <summary>
        /// Checks only the first day in the list with that week number as standing for the whole
        /// week.
        /// </summary>
        public bool SlotsLoadedForWeekNumber(int weekNumber)
        {
            if (slots != null)
            {
                DaySlots daySlots = slots.FirstOrDefault(i=>i.WeekNumber == weekNumber);
                if (daySlots != null)
                {
                    return daySlots.SlotsLoaded;
                }
            }
            return false;
        }

        /// <summary>
        /// Requests the week with the last used slot type; it does nothing before a Load call has
        /// created the list.
        /// </summary>
        public void LoadSlotsForWeekNumber(int weekNumber)
        {
            if (slots != null)
            {
                if(slotResultType == SlotType.Delivery)
                {
                    ListDeliverySlotsForWeekIndex(weekNumber);
                }
                else
                {
                    ListCollectionSlotsForWeekIndex(weekNumber);
                }
            }
        }
      

  


        /// <summary>
        /// dayIndex counts within the week, as WeekNumberForBookedSlot returns it; the method
        /// returns null when either index is past the end.
        /// </summary>
        public Slot SlotWithIndexes(int weekNumber, int dayIndex, int slotIndex)
        {
            var daySlotsWeek = slots.FindAll(i => i.WeekNumber == weekNumber);
            if(daySlotsWeek != null && daySlotsWeek.Count > dayIndex)
            {
                var daySlots = daySlotsWeek[dayIndex];
                if(daySlots != null && daySlots.Slots != null && daySlots.Slots.Count() > slotIndex)
                {
                    return daySlots.Slots.ElementAt(slotIndex);
                }
            }
            return null;
        }

        /// <summary>
        /// Removes collect prefixes, in plain and HTML-encoded ampersand forms, from the booked
        /// slot's nickname, so "Collect - Town Centre" becomes "Town Centre". Replace removes every
        /// occurrence, not only a leading one, and Trim drops the leftover spaces. It returns empty
        /// when no slot is booked.
        /// </summary>
        public string NicknameWithoutCollectPrefix()
        {
            if(IsSlotBooked())
            {
                string nickname = chosenSlotDetails.Nickname;
                nickname = nickname.Replace("Collect -", string.Empty); 
                nickname = nickname.Replace("Collect-", string.Empty);
                nickname = nickname.Replace("C&C -", string.Empty);
                nickname = nickname.Replace("C&amp;C -", string.Empty);
                nickname = nickname.Replace("C&C-", string.Empty);
                nickname = nickname.Replace("C&amp;C-", string.Empty);
                nickname = nickname.Trim();

                return nickname;
            }
            
            return string.Empty;
        }
        #endregion
    }
}
