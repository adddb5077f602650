/*
 * Loads delivery slots, collection slots and the chosen slot from server responses, converting
 * server times from UTC into the language controller's time zone. A week request records its
 * request id and sets the Updating state, and further week requests are ignored until the response
 * arrives. The response handler clears the id and saves the slots into a 21-day grid of DaySlots,
 * which is built from the server date on the first success. It then filters the cheapest slots and
 * raises OnSlotsUpdated with the Idle or Error state. Week indexes count 7-day blocks from the
 * server date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.ActionVOs;
using CCube.Core.Controller;
using CCube.Grocery;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public class InternationalSlotController : SlotManager
    {
        /// <summary>
        /// Fixes the grid at 7 × 3 = 21 days, so only week indexes 0 to 2 exist in it.
        /// </summary>
        const int DaysInWeek = 7;
        const int NumberOfWeeks = 3;
        /// <summary>
        /// Status strings are compared with Equals, so the case must match exactly. For example,
        /// "Unavailable" would not match UnavailableStatus.
        /// </summary>
        const string ExpiredStatus = "Expired";
        const string UnavailableStatus = "UnAvailable";
        const string DeliveryType = "delivery";
        const string CollectionType = "collection";
        // singleton implementation
        private InternationalSlotController()
        {
        }

        public static InternationalSlotController Instance
        {
            get
            {
                // Double-checked lock on the base class's instance and syncRoot.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InternationalSlotController();
                    }
                }
                return instance as InternationalSlotController;
            }
        }

        /// <summary>
        /// Sets the base field currentServerDateTime from the response's GMT time, converted to the
        /// language time zone. With no server time it falls back to the device's DateTime.Now,
        /// which is left unconverted.
        /// </summary>
        private void StoreTransformedServerDateTime(DateTime? serverDateTime)
        {
            if (serverDateTime != null)
            {
                var tzInfo = GroceryIOC.Resolve<ILanguageController>(null).GetTimeZoneInfo();
                currentServerDateTime = TimeZoneInfo.ConvertTimeFromUtc((DateTime)serverDateTime, tzInfo);
            }else
            {
                currentServerDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Uses the address name when set. Otherwise it joins the non-empty lines with ", " and
        /// trims spaces and commas from both ends; for example, lines "A", empty and "C" give "A,
        /// C, " and then "A, C". A null entity gives an empty string.
        /// </summary>
        private string BuildAddressNickname(AddressEntity addressEntity)
        {
            string nick = string.Empty;
            if (addressEntity != null)
            {
                if (!string.IsNullOrEmpty(addressEntity.Name))
                {
                    nick = addressEntity.Name;
                }
                else
                {
                    if (!string.IsNullOrEmpty(addressEntity.AddressLine1))
                        nick += addressEntity.AddressLine1 + ", ";
                    if (!string.IsNullOrEmpty(addressEntity.AddressLine2))
                        nick += addressEntity.AddressLine2 + ", ";
                    if (!string.IsNullOrEmpty(addressEntity.AddressLine3))
                        nick += addressEntity.AddressLine3 + ", ";
                    if (!string.IsNullOrEmpty(addressEntity.AddressLine4))
                        nick += addressEntity.AddressLine4 + ", ";
                    if (!string.IsNullOrEmpty(addressEntity.AddressLine5))
                        nick += addressEntity.AddressLine5 + ", ";
                    if (!string.IsNullOrEmpty(addressEntity.AddressLine6))
                        nick += addressEntity.AddressLine6 + ", ";

                    nick = nick.Trim(new char[] { ' ', ',' });
                }
            }
            return nick;
        }

        /// <summary>
        /// Clears the pending request id and network indicator first. Only a status code of 0
        /// handled without an exception raises OnChosenSlotUpdated and returns. A null response, a
        /// non-zero status or any exception falls through to the Error state and
        /// OnChosenSlotUpdateError.
        /// </summary>
        protected override void HandleGetChosenSlotInfo(ActionResponse response)
        {
            refreshChosenSlotRequestId = -1;
            choosenSlotInfoResponse = response;
            chosenSlotInfoState = SlotState.Idle;
            groceryController.ShowNetworkActivityInProgress(false);
            if (choosenSlotInfoResponse != null)
            {
                if (choosenSlotInfoResponse.ResponseVO.StatusCode == 0)
                {
                    chosenSlotDetails = new ChosenSlotEntity();

                    try
                    {
                        ChosenSlotInfoCmdResponse ghsResponse = choosenSlotInfoResponse.ResponseVO as ChosenSlotInfoCmdResponse;
                        StoreTransformedServerDateTime(choosenSlotInfoResponse.ResponseVO.GMTServerDatetime);
                        var internationalSlotEntity = ghsResponse.InternationalSlotEntity;
                        if (internationalSlotEntity != null)
                        {
                            // An expired slot still counts as a successful update. The details
                            // report no slot available, and the time, charge and address fields
                            // keep their defaults.
                            if (internationalSlotEntity.Status.Equals(InternationalSlotController.ExpiredStatus))
                            {
                                chosenSlotDetails.IsDeliverySlotAvailable = false;
                            }else
                            {
                                // convert from UTC
                                var tzInfo = GroceryIOC.Resolve<ILanguageController>(null).GetTimeZoneInfo();

                                // Start, End and ReservationExpiry are nullable and cast directly.
                                // A missing value throws, and the catch below turns that into an
                                // error report.
                                chosenSlotDetails.SlotStartTime = TimeZoneInfo.ConvertTimeFromUtc((DateTime)internationalSlotEntity.Start,tzInfo);
                                chosenSlotDetails.SlotEndTime = TimeZoneInfo.ConvertTimeFromUtc((DateTime)internationalSlotEntity.End, tzInfo);
                                chosenSlotDetails.SlotExpiryTime = TimeZoneInfo.ConvertTimeFromUtc((DateTime)internationalSlotEntity.ReservationExpiry, tzInfo);

                                chosenSlotDetails.DeliveryCharge = GroceryFormatter.FormatCurrency((float)internationalSlotEntity.Charge);
                                chosenSlotDetails.VirtualStoreID = internationalSlotEntity.LocationId;
                                chosenSlotDetails.Nickname = BuildAddressNickname(ghsResponse.AddressEntity);
                                chosenSlotDetails.IsDeliverySlotAvailable = true;
                                // The week index is counted from the server date stored above, so
                                // StoreTransformedServerDateTime must run first.
                                chosenSlotDetails.WeekNumber = WeekNumberForDateTime((DateTime)chosenSlotDetails.SlotStartTime);
                                // Any shopping method other than exactly "delivery" is treated as
                                // collection.
                                if (ghsResponse.ShoppingMethod.Equals(InternationalSlotController.DeliveryType))
                                {
                                    chosenSlotDetails.SlotType = SlotType.Delivery;
                                }
                                else
                                {
                                    chosenSlotDetails.SlotType = SlotType.Collection;
                                }

                                if (groceryController.IsInAmendOrderMode())
                                {
                                    // In amend mode, a missing AmendExpiry leaves
                                    // amendModechangeBeforeDate at its previous value.
                                    if (ghsResponse.AmendExpiry != null)
                                    {
                                        amendModechangeBeforeDate = TimeZoneInfo.ConvertTimeFromUtc((DateTime)ghsResponse.AmendExpiry, tzInfo);
                                    }
                                }
                            }
                        }

                        OnChosenSlotUpdated(choosenSlotInfoResponse);
                        return;
                    }
                    catch (Exception )
                    {
                        // chosenSlotDetails was created before the try, so it is non-null here and
                        // is marked unavailable before the error is reported.
                        chosenSlotDetails.IsDeliverySlotAvailable = false;
                    }
                }
            }

            // return back to the UI
            chosenSlotInfoState = SlotState.Error;
            OnChosenSlotUpdateError(choosenSlotInfoResponse);
        }

        protected override void ListDeliverySlotsForWeekIndex(int weekIndex)
        {
            // While a request is outstanding, calls are dropped rather than queued. The state
            // leaves Updating only in the response handler.
            if (slotsUpdateState != SlotState.Updating)
            {
                DateTime startDate;
                DateTime endDate;

                StartEndDatesForWeekNumber(weekIndex, out startDate, out endDate);

                DeliverySlotsCmdParamVO vo = new DeliverySlotsCmdParamVO(startDate, endDate);
                // The week number travels on the request VO, so the handler can read it back from
                // ReqParamVO and fill the week that was asked for.
                vo.WeekNumber = weekIndex;

                groceryController.ShowNetworkActivityInProgress(true);

                slotsUpdateRequestId = Controller.Instance()
                    .ExecuteCommand(new ActionRequest(ListDeliverySlotsActionName,
                        vo, HandleListDeliverySlotsResponse, true));

                slotsUpdateState = SlotState.Updating;

                OnSlotsUpdating();

            }
        }

        protected override void ListCollectionSlotsForWeekIndex(int weekIndex)
        {
            if (slotsUpdateState != SlotState.Updating)
            {
                DateTime startDate;
                DateTime endDate;

                StartEndDatesForWeekNumber(weekIndex, out startDate, out endDate);
                var storeId = 0;
                // storeId stays 0 when the id is empty, and int.TryParse also leaves it 0 when the
                // id is not a number. Only the empty case is written to the console.
                if (!string.IsNullOrEmpty(currentCollectionVirtualStoreId))
                {
                    int.TryParse(currentCollectionVirtualStoreId, out storeId);
                }
                else
                {
                    System.Console.WriteLine("*****Could not parse virtualstoreid");
                }

                CollectionSlotCmdParamVO vo = new CollectionSlotCmdParamVO(startDate, endDate,storeId);
                vo.WeekNumber = weekIndex;

                groceryController.ShowNetworkActivityInProgress(true);

                slotsUpdateRequestId = Controller.Instance()
                    .ExecuteCommand(new ActionRequest(ListCollectionSlotsActionName,
                        vo, HandleListCollectionSlotsResponse, true));

                slotsUpdateState = SlotState.Updating;

                OnSlotsUpdating();

            }
        }

        protected override void HandleListDeliverySlotsResponse(ActionResponse response)
        {
            slotsUpdateResponse = response;
            slotsUpdateRequestId = -1;

            groceryController.ShowNetworkActivityInProgress(false);

            // A non-zero status sets Error but still raises OnSlotsUpdated, so listeners must
            // check slotsUpdateState to tell failure from success.
            if (slotsUpdateResponse.ResponseVO.StatusCode == 0)
            {
                DeliverySlotsCmdResponse ghsResponse = slotsUpdateResponse.ResponseVO as DeliverySlotsCmdResponse;

                // The day grid is built from the server date on the first successful response and
                // is reused for later weeks.
                if (!weekSlotsInitialised)
                {
                    InitialiseWeekSlots();
                }
                var transformedSlots  = TransformSlotsForUTCOffset(ghsResponse.DeliverySlots);
                SaveSlots((slotsUpdateResponse.ReqParamVO as DeliverySlotsCmdParamVO).WeekNumber, transformedSlots);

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

        protected override void HandleListCollectionSlotsResponse(ActionResponse response)
        {
            slotsUpdateResponse = response;
            slotsUpdateRequestId = -1;

            groceryController.ShowNetworkActivityInProgress(false);

            // Follows the same flow as the delivery handler, with collection VO types and
            // slotResultType set to Collection.
            if (slotsUpdateResponse.ResponseVO.StatusCode == 0)
            {
                ListCollectionSlotsCmdResponse ghsResponse = slotsUpdateResponse.ResponseVO as ListCollectionSlotsCmdResponse;

                if (!weekSlotsInitialised)
                {
                    InitialiseWeekSlots();
                }

                var transformedSlots  = TransformSlotsForUTCOffset(ghsResponse.CollectionSlots);
                SaveSlots((slotsUpdateResponse.ReqParamVO as CollectionSlotCmdParamVO).WeekNumber, transformedSlots);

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
        /// Returns an empty list for null or empty input. Otherwise it converts each slot's start
        /// and end from UTC to the language time zone, assigns them back to the entity and adds the
        /// slots in their original order.
        /// </summary>
        private List<SlotEntity> TransformSlotsForUTCOffset(IEnumerable<SlotEntity> responseSlots)
        {
            var transformedSlots = new List<SlotEntity>();
            if (responseSlots != null && responseSlots.Any())
            {
                var source = GroceryIOC.Resolve<ILanguageController>(null).GetTimeZoneInfo();
                for (int i = 0; i < responseSlots.Count(); i++)
                {
                    var entity = responseSlots.ElementAt(i);
                    entity.SlotDateTimeStart = TimeZoneInfo.ConvertTimeFromUtc((DateTime)entity.SlotDateTimeStart, source);
                    entity.SlotDateTimeEnd = TimeZoneInfo.ConvertTimeFromUtc((DateTime)entity.SlotDateTimeEnd, source);
                    transformedSlots.Add(entity);

                }

            }
            return transformedSlots;
        }

        private void InitialiseWeekSlots()
        {
            slots = new List<DaySlots>();
            // Day 0 is the server's current date, not the start of a calendar week. Days 0–6 get
            // week 0, days 7–13 week 1 and days 14–20 week 2.
            DateTime weekStartDate = CurrentServerDateTime.Date;
            for (int w = 0; w < InternationalSlotController.NumberOfWeeks; w++)
            {
                for (int d = 0; d < InternationalSlotController.DaysInWeek; d++)
                {
                    DaySlots daySlot = new DaySlots(weekStartDate, w);
                    slots.Add(daySlot);
                    weekStartDate = weekStartDate.AddDays(1);
                }
            }

            weekSlotsInitialised = true;

        }

        /// <summary>
        /// For the given week, only days whose slots are not yet loaded are filled, so a repeated
        /// response leaves loaded days untouched. A null or empty update passes those days to
        /// InitialiseDaySlotsEmpty. CheckAmendOrderSlot runs in both cases.
        /// </summary>
        private void SaveSlots(int weekNumber, IEnumerable<SlotEntity> updateSlots)
        {
            if (updateSlots != null && updateSlots.Count() > 0)
            {

                // Each slot is reduced to a start hour and a length in whole hours; for example,
                // 09:30–11:00 gives Start 9 and Duration 2. Duplicates are removed by
                // SlotStartDurationComparer and the rest are sorted by start hour. Every day in
                // the week receives this same list.
                var uniqueSlotStartDurations = updateSlots.Select(i => new SlotStartDuration()
                    {
                        Start = i.SlotDateTimeStart.Value.Hour,
                        Duration = i.SlotDateTimeEnd.Value.Hour - i.SlotDateTimeStart.Value.Hour
                    })
                    .Distinct(new SlotStartDurationComparer())
                    // order by start
                    .OrderBy(x => x.Start).ToList();

                for (int ds = 0; ds < slots.Count; ds++)
                {
                    var daySlots = slots[ds];

                    // only update the data for a day in a week that has not been updated
                    if (daySlots.WeekNumber == weekNumber && !daySlots.SlotsLoaded)
                    {
                        // A slot lands on the day whose date equals its converted start date, so
                        // slots dated outside this week match no day here.
                        var daySlotsToAdd = updateSlots.Where(i => i.SlotDateTimeStart.Value.Date.Equals(daySlots.DayDate.Date));
                        var slotsToAdd = daySlotsToAdd.Select(x => new Slot()
                        {
                            SlotId = x.SlotDateTimeStart.ToString(),
                            BranchId = x.BranchNumber,
                            Available = !x.Status.Equals(InternationalSlotController.ExpiredStatus) && !x.Status.Equals(InternationalSlotController.UnavailableStatus)  ,
                            ServiceCharge = (float) x.ServiceCharge,
                            StartTime = x.SlotDateTimeStart.Value,
                            EndTime = x.SlotDateTimeEnd.Value
                        }).ToList();

                        daySlots.InitialiseDaySlots(uniqueSlotStartDurations, slotsToAdd);
                    }
                }

            }
            else
            {
                for (int ds = 0; ds < slots.Count; ds++)
                {
                    var daySlots = slots[ds];
                    if (daySlots.WeekNumber == weekNumber && !daySlots.SlotsLoaded)
                    {
                        daySlots.InitialiseDaySlotsEmpty();
                    }
                }
            }

            CheckAmendOrderSlot();
        }

        /// <summary>
        /// Returns 0 for dates on or before the server date. Later dates give whole days divided by
        /// 7; for example, 9 days ahead gives 9 / 7 = 1 and 20 days ahead gives 2.
        /// </summary>
        private int WeekNumberForDateTime(DateTime dateTime)
        {
            int weekNumber = 0;

            if (CurrentServerDateTime.Date < dateTime.Date)
            {
                TimeSpan daysDifference = dateTime.Date.Subtract(CurrentServerDateTime.Date);
                weekNumber = daysDifference.Days / InternationalSlotController.DaysInWeek;
            }

            return weekNumber;
        }

        /// <summary>
        /// Week n runs from server date + 7n days to server date + 7(n+1) days. This matches the
        /// grouping in InitialiseWeekSlots and WeekNumberForDateTime.
        /// </summary>
        private void StartEndDatesForWeekNumber(int weekNumber, out DateTime startDate, out DateTime endDate)
        {
            startDate = CurrentServerDateTime.Date.AddDays(weekNumber * DaysInWeek);
            endDate = startDate.AddDays(DaysInWeek);
        }

    }
}
