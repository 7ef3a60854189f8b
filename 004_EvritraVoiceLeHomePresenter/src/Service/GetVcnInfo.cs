/*
 * Turns a parsed template bean into an XUIVcnInfo: the template token plus the buttons and items
 * that page exposes, with one GetVcnInfo class per template type. Each execute casts its object
 * argument to its own bean type, so passing a different bean type throws InvalidCastException.
 * Clickable controls go into buttons, and listed or single content entries go into items numbered
 * from 1 in source order. Missing strings are mostly replaced by empty strings.
 */
using Evritra.Voice.LeHomePresenter.Bean;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class GetVcnInfo_List2 : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUIVcnInfo vcnInfo;
            // The cast throws if beanData is another type; a null beanData passes the cast but
            // fails at the first member access.
            XUITmpList2 bean = (XUITmpList2)beanData;

            vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token ?? string.Empty,
                buttons = new XUIVcnInfo.Button[1],
            };
            // There is exactly one button slot, filled from the refresh button; when btnRefresh is
            // absent the slot still holds a button with empty token and name rather than null.
            vcnInfo.buttons[0] = new XUIVcnInfo.Button
            {
                elementToken = bean.content.btnRefresh != null ? bean.content.btnRefresh.token ?? string.Empty : string.Empty,
                name = bean.content.btnRefresh != null ? bean.content.btnRefresh.title ?? string.Empty : string.Empty
            };

            int count = bean.content.contentList2.elems.Length;
            // items gets one entry per element, so an empty elems array gives an empty but
            // non-null items array.
            vcnInfo.items = new XUIVcnInfo.Item[count];
            int i = 0;
            // i and index advance together, so number is the 1-based position: three elements give
            // numbers 1, 2 and 3.
            for (uint index = 0; index < bean.content.contentList2.elems.Length; index++)
            {
                vcnInfo.items[i] = new XUIVcnInfo.Item
                {
                    elementToken = bean.content.contentList2.elems[index].token ?? string.Empty,
                    name = bean.content.contentList2.elems[index].title ?? string.Empty,
                    number = i + 1
                };
                i++;
            }

            return vcnInfo;
        }
    }

    class GetVcnInfo_List3 : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUIVcnInfo vcnInfo;
            XUITmpList3 bean = (XUITmpList3)beanData;
            vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token,
            };

            // Each tip becomes a button rather than an item, with its query text as the name and
            // an empty element token; items is not assigned for this template.
            int count = bean.content.contentList3.tipList.Length;
            vcnInfo.buttons = new XUIVcnInfo.Button[count];
            for (int i = 0; i < count; i++)
            {
                vcnInfo.buttons[i] = new XUIVcnInfo.Button
                {
                    elementToken = string.Empty,
                    name = bean.content.contentList3.tipList[i].query ?? string.Empty
                };
            }

            return vcnInfo;
        }
    }

    class GetVcnInfo_List5 : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUIVcnInfo vcnInfo;
            XUITmpList5 bean = (XUITmpList5)beanData;

            vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token ?? string.Empty,
            };

            int count = 0;
            count += bean.content.contentList5.elems.Length;
            vcnInfo.items = new XUIVcnInfo.Item[count];
            int i = 0;
            for (uint index = 0; index < bean.content.contentList5.elems.Length; index++)
            {
                // name comes from each element's title1, and numbering follows the same 1-based
                // rule as List2.
                vcnInfo.items[i] = new XUIVcnInfo.Item
                {
                    elementToken = bean.content.contentList5.elems[index].token ?? string.Empty,
                    name = bean.content.contentList5.elems[index].title1 ?? string.Empty,
                    number = i + 1
                };
                i++;
            }

            return vcnInfo;
        }
    }

    class GetVcnInfo_Body1 : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUITmpBody1 bean = (XUITmpBody1)beanData;
            // Only the template token is set; buttons and items are left unassigned.
            return new XUIVcnInfo()
            {
                templateToken = bean.token ?? string.Empty
            };
        }
    }

    class GetVcnInfo_AudioPlayer1 : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUITmpAudioPlayer1 bean = (XUITmpAudioPlayer1)beanData;

            XUIVcnInfo vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token ?? string.Empty,
                buttons = new XUIVcnInfo.Button[1],
            };

            // content.btnPlayList itself must be non-null; its token and title may be null and
            // become empty strings.
            vcnInfo.buttons[0] = new XUIVcnInfo.Button
            {
                elementToken = bean.content.btnPlayList.token ?? string.Empty,
                name = bean.content.btnPlayList.title ?? string.Empty
            };

            vcnInfo.items = new XUIVcnInfo.Item[1];
            int i = 0;
            // The single audio entry is keyed by audioId and always numbered 1.
            vcnInfo.items[i] = new XUIVcnInfo.Item
            {
                elementToken = bean.content.contentAudioPlayer1.audioId ?? string.Empty,
                name = bean.content.contentAudioPlayer1.title ?? string.Empty,
                number = i + 1
            };
            i++;

            return vcnInfo;
        }
    }

    class GetVcnInfo_AudioPlayer2 : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUITmpAudioPlayer2 bean = (XUITmpAudioPlayer2)beanData;

            XUIVcnInfo vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token ?? string.Empty,
                items = new XUIVcnInfo.Item[1],
            };

            int i = 0;
            // This is the same single item as AudioPlayer1, but this template gets no buttons.
            vcnInfo.items[i] = new XUIVcnInfo.Item
            {
                elementToken = bean.content.contentAudioPlayer2.audioId ?? string.Empty,
                name = bean.content.contentAudioPlayer2.title ?? string.Empty,
                number = i + 1
            };
            i++;

            return vcnInfo;
        }
    }

    class GetVcnInfo_Dialog : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUITmpDialog bean = (XUITmpDialog)beanData;

            XUIVcnInfo vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token ?? string.Empty,
            };

            int i = 0;
            int count = 1;
            vcnInfo.items = new XUIVcnInfo.Item[count];
            // The lone item reuses the template token as its element token, so templateToken and
            // items[0].elementToken are equal.
            vcnInfo.items[i] = new XUIVcnInfo.Item
            {
                elementToken = bean.token ?? string.Empty,
                name = bean.content.contentDialog.title ?? string.Empty,
                number = i + 1
            };
            return vcnInfo;
        }
    }

    class GetVcnInfo_Web : GetVcnInfo
    {
        public XUIVcnInfo execute(object beanData)
        {
            XUITmpH5 bean = (XUITmpH5)beanData;
            XUIVcnInfo vcnInfo = new XUIVcnInfo
            {
                templateToken = bean.token ?? string.Empty,
            };

            int i = 0;
            int count = 1;
            vcnInfo.items = new XUIVcnInfo.Item[count];
            // As with Dialog, the element token repeats the template token; the name comes from
            // content.title.
            vcnInfo.items[i] = new XUIVcnInfo.Item
            {
                elementToken = bean.token ?? string.Empty,
                name = bean.content.title ?? string.Empty,
                number = i + 1
            };

            return vcnInfo;
        }
    }
}
