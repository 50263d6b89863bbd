using System;
using System.Runtime.InteropServices;

namespace CytaVan
{
    /// <summary>
    /// Keeps one value XOR-masked in one of m_nMaxStrgNum slots, moving it to a new random slot on
    /// every write. A second masked copy is kept for the integrity check. Initialize must run
    /// before any Get or Set.
    /// </summary>
    public class CSecureVarBase
    {
        // 몇 개의 데이터 영역을 동적으로 생성할 것인가...
        protected const int m_nMaxStrgNum = 20;

        // 암호화 보호 데이터 타입 활성화 영역 인덱스...
        protected int m_nActiveIndex;
        // 암호화 보호 데이터 타입 이전 활성화 영역 인덱스...
        protected int m_nOldIndex;

        // 암호화 보호 데이터 영역 배열...
        protected DATA_STRG[] m_pstStrg;

        // 무결성 체크를 위한 복사 영역...(소유 값을 확인하기 위한 암호 영역)
        protected byte[] m_acVerifyStorage;

        // 보호되는 데이터 암호화 키용 키...
        protected byte[] m_abyDataXorKey;

        // 무결성 체크 암호화 키용 키...
        protected byte m_byVerifXorKey;

        // 보호대상 타입 크기를 저장해 두고 연산이 필요할때 사용한다...
        protected int m_nTypeSize;

        // Random 난수 발생기...
        protected WellRng m_WellRng;

        // 데이터 타입...(int, uint, float)
        public int m_nDataType;

        public CSecureVarBase()
        {
            return;
        }

        // 데이터 저장을 위한 영역을 동적으로 생성한다...
        protected bool AllocMem()
        {
            // Every buffer is CMD_SIZE_MAX long, so any type size up to that fits.
            m_pstStrg = new DATA_STRG[m_nMaxStrgNum];

            for (int nCnt = 0; nCnt < m_nMaxStrgNum; nCnt++)
            {
                m_pstStrg[nCnt].acStorage = new byte[(int)CMD_SIZE.CMD_SIZE_MAX];
                m_pstStrg[nCnt].acGarbage = new byte[(int)CMD_SIZE.CMD_SIZE_MAX];
            }

            m_acVerifyStorage = new byte[(int)CMD_SIZE.CMD_SIZE_MAX];

            return true;
        }

        // 현재 유효한 인덱스 영역을 가져온다...
        protected int GetCurrentStrgIndex()
        {
            // Falls back to a scan for any active slot, then to slot 0 if none is active.
            if (m_pstStrg[m_nActiveIndex].bActive)
            {
                return m_nActiveIndex;
            }

            for (int nCount = 0; nCount < m_nMaxStrgNum; nCount++)
            {
                if (m_pstStrg[nCount].bActive)
                {
                    return nCount;
                }
            }
            return 0;
        }

        // 특정 범위의 무작위 수를 뽑아낸다...
        protected int GetRandom(int nMin, int nMax)
        {
            // The range is inclusive at both ends: GetRandom(0, 255) takes WELLRNG512() % 256.
            int nVal = (int)(WellRng.WELLRNG512() % (nMax - nMin + 1)) + nMin;
           
            return nVal;
        }

        // 데이터를 저장하기 위한 인덱스 영역을 가져온다...
        protected void GetStrgIndexToSave(out int nIndex, out int nOldIndex)
        {
            int nCount;
            int nActiveIndex;

            int nNewIndex = 0;
            nIndex = 0;
            nOldIndex = 0;

            // 현재 활성화 영역을 가져온다...
            nActiveIndex = GetCurrentStrgIndex();

            // 무작위로 저장할 중복되지 않는 영역 찾아서 할당한다...
            for (nCount = 0; nCount < 10; nCount++)
            {
                // Up to 10 draws look for a slot that differs from both the active slot and the
                // previous one. If all 10 fail, the last draw is used anyway.
                nNewIndex = GetRandom(0, m_nMaxStrgNum - 1);

                // 유효한 저장 공간을 판단한다...
                if ((nActiveIndex != nNewIndex) && (m_nOldIndex != nNewIndex))
                {
                    break;
                }
            }

            // The slot being left becomes the old index, which SetValue then refills with garbage.
            m_nOldIndex = nActiveIndex;
            nOldIndex = nActiveIndex;

            // 현재 사용중인 BUFF 이외의 곳에 데이터 저장.
            nIndex = nNewIndex;
        }

        // Tick 시간 얻기...
        protected int GetTickTime()
        {
            return System.Environment.TickCount;

        }

        // 값을 구한 상황에서 함정 코드 실행을 무력화한다...
        protected void GetValue(byte[] pBuff, int nBuffSize)
        {
            // Decodes the active slot into pBuff. Only the first m_nTypeSize bytes are written, so
            // callers pass a zeroed CMD_SIZE_MAX buffer. Verification runs only after
            // NotifyEvent.SetCallback, and the value is returned even on a mismatch.
            int nActiveIndex;

            // 데이터가 없으면 그냥 빠진다...
            if (nBuffSize == 0)
            {
                return;
            }

            if (nBuffSize > (int)CMD_SIZE.CMD_SIZE_MAX)
            {
                if (m_nTypeSize > nBuffSize)
                {
                    return;
                }
            }

            // 현재 유효한 인덱스를 가져온다...
            nActiveIndex = GetCurrentStrgIndex();

            // 데이터 무결성 체크를 한다...
            if (NotifyEvent.bEnable)
            {
                if (VerifyValue(nActiveIndex) == false)
                {
                    NotifyEvent.NotifyFalsification();
                }
            }

            // XOR 키값을 적용해서 데이터를 되돌리고 넘겨준다...
            for (int nCnt = 0; nCnt < m_nTypeSize; nCnt++)
            {
                // 저장되어 있는 영역에서 배열 0에이터 reverse copy
                pBuff[nCnt] = (byte)(m_pstStrg[nActiveIndex].acStorage[nCnt] ^ m_abyDataXorKey[nCnt]);
            }
        }

        // 생성되는 대상 클래스 초기화용 루틴...
        protected void Initialize(System.Type t)
        {
            int nCnt;

            // Random Creator Initialize...
            WellRng.WELLINIT();

            // bool and char get fixed sizes because Marshal.SizeOf reports their unmanaged sizes
            // (4 and 1), not the 1 and 2 bytes BitConverter uses.
            if (t.Equals(typeof(bool)))
                m_nTypeSize = 1;
            else if (t.Equals(typeof(char)))
                m_nTypeSize = 2;
            else
                m_nTypeSize = Marshal.SizeOf(t);

            // 인덱스 초기화...
            m_nActiveIndex = 0;
            m_nOldIndex = 0;

            // XOR 암/복호화 키값 생성...
            m_abyDataXorKey = new byte[(int)CMD_SIZE.CMD_SIZE_MAX];
            // The key spans CMD_SIZE_MAX, so every byte position of any type size has its own key
            // byte. Keys and storage must exist before SetMemInit writes the first value.
            for (nCnt = 0; nCnt < (int)CMD_SIZE.CMD_SIZE_MAX; nCnt++)
            {
                m_abyDataXorKey[nCnt] = (byte)GetRandom(0, 255);
            }

            // XOR 루틴 무결성 검사용 키값 생성...
            m_byVerifXorKey = (byte)GetRandom(0, 255);

            // 데이터 저장을 위한 영역 동적 생성...
            AllocMem();

            // 데이터 저장 영역 초기화...
            SetMemInit(m_nTypeSize);
        }

        // 현재 활성화 된 영역에 대한 무결성 체크 영역을 만든다...
        protected void SetIntegrityCheckValue(int nActiveIndex)
        {
            for (int nCnt = 0; nCnt < m_nTypeSize; nCnt++)
            {
                // Masks the already-masked stored bytes with one key byte, so VerifyValue can
                // compare them without decoding.
                m_acVerifyStorage[nCnt] = (byte)(m_pstStrg[nActiveIndex].acStorage[nCnt] ^ m_byVerifXorKey);
            }
        }

        // 메모리에 데이터 영역을 초기화한다...
        protected void SetMemInit(int nTypeSize)
        {
            int nCnt;

            // 저장 공간이 정상적으로 생성되어 있는가?
            if (m_pstStrg == null)
            {
                return;
            }

            // 해당 타입 크기가 정상 범위를 벗어나면 빠진다...
            if (nTypeSize > (int)CMD_SIZE.CMD_SIZE_MAX)
            {
                return;
            }

            // 데이터를 찾지 못하도록 메모리 영역을 초기화 한다...
            for (int nLoop = 0; nLoop < m_nMaxStrgNum; nLoop++)
            {
                for (nCnt = 0; nCnt < nTypeSize; nCnt++)
                {
                
                    // 난수 데이타
                    byte acRandomData = (byte)GetRandom(0, 255);

                    // Every slot starts with random bytes. acGarbage keeps the same bytes so a
                    // vacated slot can be refilled with noise.
                    m_pstStrg[nLoop].acStorage[nCnt] = acRandomData;
                    m_pstStrg[nLoop].acGarbage[nCnt] = acRandomData;
                }
            }

            // 시작 인덱스를 유효한 영역으로 변경한다...
            m_pstStrg[0].bActive = true;

            // 무결성 체크용 초기화 데이터를 가진 상황에서 실제 값을 저장한다...
            byte[] acInitBuff = new byte[(int)CMD_SIZE.CMD_SIZE_MAX];
            // Stores an initial zero so the check copy matches from the start, even if
            // verification is switched on later.
            SetValue(acInitBuff, acInitBuff.Length);
        }

        // 값을 설정해서 함정 코드를 무력화한다...
        protected bool SetValue(byte[] pBuff, int nBuffSize)
        {
            int nIndex;
            int nOldIndex;

            // 데이터가 없으면 그냥 빠진다
            if (nBuffSize == 0)
            {
                return false;
            }

            // 특정 유형만 허용하고 나머지는 거부하는 것으로 한다...
            if (nBuffSize > (int)CMD_SIZE.CMD_SIZE_MAX)
            {
                if (m_nTypeSize > nBuffSize)
                {
                    return false;
                }
            }

            // 저장할 위치와 이전 위치를 가져온다...
            GetStrgIndexToSave(out nIndex, out nOldIndex );

            // pBuff must hold at least m_nTypeSize bytes.
            for (int nCnt = 0; nCnt < m_nTypeSize; nCnt++)
            {
                // XOR 키값을 적용해서 중요 데이터를 암호화 하고 영역에 저장한다...
                m_pstStrg[nIndex].acStorage[nCnt] = (byte)(pBuff[nCnt] ^ m_abyDataXorKey[nCnt]);
            }

            // If the draw picked the slot already in use, nIndex equals nOldIndex and nothing is
            // scrubbed below.
            m_nActiveIndex= nIndex;
           

            // 해당 영역을 유효한 영역으로 변경한다...
            m_pstStrg[nIndex].bActive= true;

            // 이전 위치에 있는 데이터를 영역을 무력화 시킨다...
            if (nIndex != nOldIndex)
            {
                // 다른 곳에 사용되지 않도록 garbage 영역의 데이터를 복사하고 활성화를 false로 설정한다...
                System.Buffer.BlockCopy(m_pstStrg[nOldIndex].acGarbage,0, m_pstStrg[nOldIndex].acStorage,0, m_nTypeSize);
                m_pstStrg[nOldIndex].bActive = false;
            }

            // 무결성 체크 루틴이 나중에 활성되어도 검사할 수 있도록 항상...
            // 무결성 체크를 위한 초기화 데이터를 가지고 있어야 함.
            // 실제 사용중인 데이터를 체크하기 위해서 체크값 계산 및 저장.
            SetIntegrityCheckValue(nIndex);
            return true;
        }


        // 대상 값이 훼손되었는지 검광한다...
        protected bool VerifyValue(int nActiveIndex)
        {
            byte nVal1;
            byte nVal2;

            // Compares m_nTypeSize bytes and returns false at the first mismatch.
            for (int nSize = 0; nSize < m_nTypeSize; nSize++)
            {
                nVal1 = m_pstStrg[nActiveIndex].acStorage[nSize];			// 실제 값
                nVal2 = m_acVerifyStorage[nSize];							// 검증 값

                // 무결성 검사용 키값을 적용한다...
                nVal1 = (byte)(nVal1 ^ m_byVerifXorKey);

                // 값이 틀리면 훼손되었다는 것임...
                if (nVal1 != nVal2)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
